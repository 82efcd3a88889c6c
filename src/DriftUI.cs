/*
 * Shows the running drift score, multiplier, progress slider, total score, lap and time on the
 * race HUD, and reacts to event codes passed in as negative scores. Its own GameObject is the
 * drift panel: HideDriftUI deactivates it and the next positive drift score reactivates it.
 * hideDriftLabel switches on training mode, after which drift scores and the drift and wall fail
 * labels are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class DriftUi : MonoBehaviour
{
    [SerializeField] Text DriftScoreTextValue;
    [SerializeField] Text multiplierScoreTextValue;
    [SerializeField] Slider driftSlider;

    [SerializeField] Text globalScoreLabel;
    [SerializeField] GameObject driftFailLabel;
    [SerializeField] Text wrongDirectionLabel;

    [SerializeField] Text LapLabelValue;
    [SerializeField] Text levelTimeLabel;
    /// <summary>
    /// shakeDelta is the largest offset on each axis used by scoreMultiplayerShake, and event -6
    /// grows it by shakeDeltaIncreaseStep.
    /// </summary>
    [SerializeField] float shakeDelta, shakeDeltaIncreaseStep, maxShakeDelta;
    Animator animator;
    Vector2 scoreMultiplayerTextStartPosition;
    bool isInTraining;
    private void OnEnable()
    {
        // Captured on each enable; the shake offsets the text from this point.
        scoreMultiplayerTextStartPosition = multiplierScoreTextValue.transform.localPosition;
    }
    public void enableDriftFailLabel()
    {
        driftFailLabel.SetActive(true);
    }
    public void UpdateDriftScore(int score, float driftMultiplayer, int driftScoreProgress)
    {
        if (isInTraining)
            return;

        // After HideDriftUI, the first positive score brings the panel back.
        if(score>0 &&!gameObject.activeSelf)
            gameObject.SetActive(true);

        // A multiplier of -1 keeps both texts and updates only the slider. Otherwise a multiplier
        // of 2.5 with a score of 12345 shows "2.5x" and the score with group separators.
        multiplierScoreTextValue.text = driftMultiplayer!=-1f? driftMultiplayer.ToString() + "x": multiplierScoreTextValue.text;
        DriftScoreTextValue.text = driftMultiplayer != -1f ?  score.ToString("n0"):DriftScoreTextValue.text;
        driftSlider.value = driftScoreProgress;
    }
    public void IncreaseGlobalScore(int score)
    {
        // Negative values are event codes, not totals. Both -2 and -5 end the drift display, and
        // -5 also shows fail label child 0 outside training.
        if (score == -2 || score == -5)
        {
            if (score == -5 && !isInTraining)
            {
                driftFailLabel.transform.GetChild(1).gameObject.SetActive(false);
                driftFailLabel.transform.GetChild(0).gameObject.SetActive(true);
            }
            HideDriftUI();
            return;
        }
        // -3 clears both fail labels and the wrong-direction label without touching the score.
        if(score== -3)
        {
            driftFailLabel.transform.GetChild(0).gameObject.SetActive(false);
            driftFailLabel.transform.GetChild(1).gameObject.SetActive(false);
            wrongDirectionLabel.gameObject.SetActive(false);
            return;
        }
        if(score== -6)
        {
            // The cap is checked before the step is added. With max 5 and step 2, a value of 4
            // becomes 6, and the next call sets it to 5.
            shakeDelta = shakeDelta > maxShakeDelta ? maxShakeDelta : shakeDelta + shakeDeltaIncreaseStep;
            return;
        }
        // wallTapEventIndex shows fail label child 1 and hides the panel, outside training only;
        // any other value is shown as the total score.
        if (score == GameUtils.wallTapEventIndex)
        {
            if (!isInTraining)
            {
                driftFailLabel.transform.GetChild(1).gameObject.SetActive(true);
                HideDriftUI();
            }
        }
        else
        {
            globalScoreLabel.text = score.ToString("n0");
            wrongDirectionLabel.gameObject.SetActive(false);
        }
    }
    public void updateLevelTime(LevelData currentLevelData, float timeValue)
    {
        // For example, 125.7 seconds gives 2 and 5 and shows "00:02:05"; the first field is always
        // "00".
        int minutes = Mathf.FloorToInt(timeValue / 60f);
        int seconds = Mathf.FloorToInt(timeValue % 60f);
        levelTimeLabel.text = "00:" + minutes.ToString("00") + ":" + seconds.ToString("00");

    }
    public void SetCurrentLapCount(int currentLap, int totalLapCount)
    {
        LapLabelValue.text = "lap " + currentLap + "/" + totalLapCount;
    }
    void HideDriftUI()
    {
        gameObject.SetActive(false);
        // Resets the slider and the multiplier text so the panel reopens from a clean state.
        driftSlider.value = 0;
        multiplierScoreTextValue.text = "1x";
    }
    public void finishRace()
    {
        driftFailLabel.transform.GetChild(0).gameObject.SetActive(false);
        driftFailLabel.transform.GetChild(1).gameObject.SetActive(false);
        HideDriftUI();
        globalScoreLabel.transform.parent.gameObject.SetActive(false);
        levelTimeLabel.transform.parent.gameObject.SetActive(false);
    }
    public void Restart()
    {
        driftFailLabel.transform.GetChild(0).gameObject.SetActive(false);
        driftFailLabel.transform.GetChild(1).gameObject.SetActive(false);
        wrongDirectionLabel.gameObject.SetActive(false);
        driftSlider.value = 0;
        multiplierScoreTextValue.text = "1x";
    }

    void scoreMultiplayerShake()
    {
        // Each call moves the text to a random point within shakeDelta of its start position on
        // both axes.
        multiplierScoreTextValue.transform.localPosition = new Vector2(scoreMultiplayerTextStartPosition.x + Random.Range(-shakeDelta, shakeDelta), scoreMultiplayerTextStartPosition.y + Random.Range(-shakeDelta, shakeDelta));
    }

    public void hideTimeLabel()
    {
        levelTimeLabel.transform.parent.gameObject.SetActive(false);
    }

    public void hideScoreLabel()
    {
        globalScoreLabel.transform.parent.gameObject.SetActive(false);
    }
    public void hideDriftLabel()
    {
        // Training mode stays on from here, since none of the methods shown clears it.
        isInTraining = true;
        DriftScoreTextValue.transform.parent.gameObject.SetActive(false);
    }
}
