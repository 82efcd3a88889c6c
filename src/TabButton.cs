/*
 * Shows or hides a tab's highlight image when activateTab is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    [SerializeField] private Image tabImage;
    public void activateTab(bool activateFlag)
    { 
        tabImage.gameObject.SetActive(activateFlag);
    }
}
