using UnityEngine;

/// <summary>
/// One track or one paint tile: its name, price (-1 = free), pictures and the scene it loads.
/// </summary>
[CreateAssetMenu(fileName = "LevelData", menuName = "Game/LevelData", order = 3)]
public class LevelData : ScriptableObject
{
    public string levelName;
    public int levelUnlockPrice = -1;
    public WordIDs translatedWordId;
    public string translatedWordSuffix;
    public Sprite mainImage;
    public Sprite mapImage;
    public int levelBuildIndex;
    public int demoLevelBuildIndex;
    public int leaderBoardIndex;
    public bool isTrainingLevel;
    public float levelDuration;
    public Color color;
}
