// Stand-in for the FlexibleColorPicker UI control: holds the picked colour; setting startingColor moves the picker to it.
using UnityEngine;

public class FlexibleColorPicker : MonoBehaviour
{
    [SerializeField]
    private Color pickedColor = Color.white;
    [SerializeField]
    private Color startColor = Color.white;

    /// <summary>
    /// The colour the user has picked (the host or a test sets it to pick).
    /// </summary>
    public Color color
    {
        get { return pickedColor; }
        set { pickedColor = value; }
    }

    public Color startingColor
    {
        get { return startColor; }
        set
        {
            startColor = value;
            pickedColor = value;
        }
    }
}
