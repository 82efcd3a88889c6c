/*
 * Asset with a player's name, money and gold, plus starting defaults.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "PlayerData", menuName = "Game/PlayerData", order = 2)]
public class PlayerData : ScriptableObject
{
    public string playerName = "Player 1";
    public int money = 5000;
    public int gold = 50;
}
