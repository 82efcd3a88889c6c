/*
 * Asset holding three integer settings for sound effects, music and quality.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Game", menuName = "Game/GlobalGameSettings", order = 1)]
public class GameGlobalSettingsData : ScriptableObject
{
    public int sfxIsOn;
    public int musicIsOn;
    public int gameQuality;
}
