/*
 * Fades the race scene in from a black screen and passes every HUD call unchanged to the DriftUi.
 * Start shows the black screen scaled up threefold, and 0.1 seconds later Invoke sets the flag
 * that lets Update lower its alpha every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGameCanvas : MonoBehaviour
{
    [SerializeField] DriftUi driftUI;
    [SerializeField] Image mainBlackScreen;
    [SerializeField] float fadeOutSpeed;
    private void Start()
    {
        mainBlackScreen.transform.localScale *= 3;
        mainBlackScreen.gameObject.SetActive(true);
        driftUI.enableDriftFailLabel();
        // Invoke finds startFadeOut by its name, so renaming that method stops the fade from
        // starting.
        Invoke("startFadeOut", 0.1f);
    }
    bool startFadeOutFlag;
    private void Update()
    {
        fadeOut();
    }
    void startFadeOut()
    {
        startFadeOutFlag = true;
    }
    void fadeOut()
    {
        // Alpha drops by fadeOutSpeed per second, so a speed of 2 clears a fully opaque screen in
        // half a second.
        if (startFadeOutFlag)
            mainBlackScreen.color = new Color(mainBlackScreen.color.r, mainBlackScreen.color.g, mainBlackScreen.color.b, mainBlackScreen.color.a-(Time.deltaTime * fadeOutSpeed));
    }
    public void UpdateDriftScore(int score, float driftMultiplayer, int driftScoreProgress)
    {
        driftUI.UpdateDriftScore(score,driftMultiplayer,driftScoreProgress);
    }
    public void IncreaseGlobalScore(int score)
    {
        driftUI.IncreaseGlobalScore(score);
    }
    public void updateLevelTime(LevelData currentLevelData,float timeValue)
    {
        driftUI.updateLevelTime(currentLevelData,timeValue);
    }
    public void Restart()
    {
        driftUI.Restart();
    }

    public void SetCurrentLapCount(int currentLap,int totalLapCount)
    {
        driftUI.SetCurrentLapCount(currentLap, totalLapCount);
    }

    public void finishRace()
    {
        driftUI.finishRace();
    }
    public void hideTimeLabel() {
        driftUI.hideTimeLabel();
    }

    public void hideScoreLabel()
    {
        driftUI.hideScoreLabel();
    }
    public void hideDriftLabel()
    {
        driftUI.hideDriftLabel();
    }
    
}
