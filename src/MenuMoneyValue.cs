using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Counts the shown money toward the player's balance instead of jumping to it.
/// </summary>
public class MenuMoneyValue : MonoBehaviour
{
    Text moneyText;

    int prevMoneyAmount;
    float moneyLerpCounter;
    // Start is called before the first frame update
    void Start()
    {
        moneyText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if(prevMoneyAmount != Singleton<DriftKingPlayer>.Instance.Money)
        {

            // The per-second step is the target balance itself on a rise, so a rise takes about one
            // second; a fall steps by a third of the shown amount, so it slows near the end but
            // reaches the new balance even when that is 0.
            float lerpValue = prevMoneyAmount > Singleton<DriftKingPlayer>.Instance.Money? Time.deltaTime * prevMoneyAmount/3f: Time.deltaTime * Singleton<DriftKingPlayer>.Instance.Money ;
            float finalMoney = Singleton<DriftKingPlayer>.Instance.Money;
            moneyLerpCounter = Mathf.MoveTowards(moneyLerpCounter, finalMoney, lerpValue);

            // Truncated to int, so the loop continues until the shown value matches exactly and
            // the else branch syncs everything.
            prevMoneyAmount = (int)moneyLerpCounter;
            moneyText.text = "$" + prevMoneyAmount.ToString("n0");
            
        }
        else
        {
            moneyText.text = "$" + Singleton<DriftKingPlayer>.Instance.Money.ToString("n0");
            prevMoneyAmount = Singleton<DriftKingPlayer>.Instance.Money;
            moneyLerpCounter = prevMoneyAmount;
        }
    }
}
