/*
 * Scene singleton that changes money and gold on its assigned PlayerData asset. Amounts are added
 * as given, so a negative value spends.
 */
using UnityEngine;

public class PlayerProfile : SingletonMonoBehavior<PlayerProfile>
{

    [SerializeField]
    PlayerData currentPlayerData;
    int playerMoney;

    public PlayerData CurrentPlayerData { get => currentPlayerData; set => currentPlayerData = value; }

    protected override void Awake()
    {
        base.Awake();
    }

    public void changeMoneyAmount(int moneyAmount)
    {
        currentPlayerData.money += moneyAmount;
    }

    public void changeGoldAmount(int goldAmount)
    {
        currentPlayerData.gold += goldAmount;
    }

}
