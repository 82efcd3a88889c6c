/*
 * Activates the game-over menu, then passes it the finished level and the score.
 */
using UnityEngine;

public class GameOverController : MonoBehaviour
{
    [SerializeField] GameOver gameOverMenu;
    public void FinishRace(LevelData levelData, int currentGlobalScore)
    {
        gameOverMenu.gameObject.SetActive(true);
        gameOverMenu.FinishRace(levelData, currentGlobalScore);
    }

}
