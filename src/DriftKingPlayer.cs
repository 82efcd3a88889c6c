/*
 * Keeps the player's money, loaded from saves in Awake and written back after every change.
 */
using UnityEngine;

public class DriftKingPlayer : Singleton<DriftKingPlayer>
{
    public static string playerName = "Player";
    private int money;

    public int Money { get => money; }

    private void Awake()
    {
        initPlayer();
    }

    private void initPlayer()
    {
        int defaultMoney = 0;
        money = SavesManager.GetInt("money", defaultMoney);
    }

    public void updateMoney(int moneyAmount, bool add)
    {
        if (add)
        {
            money = money + moneyAmount;
        }
        else
        {
            // Subtracting more than is held clamps to zero, so 300 minus 500 leaves 0.
            money = (money - moneyAmount) < 0 ? 0 : (money - moneyAmount);

        }
        SavesManager.SetInt("money", money);

    }

}
