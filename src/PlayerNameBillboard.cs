/*
 * Activates the label object and writes the given player name into its TextMeshPro text.
 */
using UnityEngine;
using TMPro;

public class PlayerNameBillboard : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro playerNameText;

    public void updateTextWithPlayerName(string playerName)
    {
        gameObject.SetActive(true);
        playerNameText.SetText(playerName);
    }
}
