/*
 * Runs the settings menu. Each row of the menu is keyed by its navigation index: rows 0–5 have
 * label lists and a current option counter, and rows 0, 1 and 6 also drive sliders. OnEnable
 * builds the labels and loads saved values. While the menu is active, Update reads vertical, back,
 * horizontal and choose input, then shows or hides the trailing steering-wheel row. Horizontal
 * input either nudges a slider continuously or cycles a row's option with wrap-around. Each change
 * is saved through SavesManager and applied to quality level, gear mode, language or region.
 * currentMenuItemNavigationIndex from MenuBase is both the selected row and the key into every
 * per-row collection.
 */
using GleyLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SettingsMenu : MenuBase, ILocalizationComponent
{
    [SerializeField] private GameGlobalSettingsData gameGlobaSettingsData;

    [SerializeField] private UnityEngine.GameObject ChooseContainer;
    [SerializeField] private UnityEngine.GameObject BackContainer;
    [SerializeField] private Color onColor;
    [SerializeField] private Color offColor;
    [SerializeField] private Material smokeMaterial;
    /// <summary>
    /// Display labels for each option row, keyed by row index 0–5.
    /// </summary>
    private Dictionary<int, List<string>> settingsValues;
    /// <summary>
    /// For each row, the indices 0..n-1 of its labels; the last element is the highest option index
    /// used when wrapping.
    /// </summary>
    private Dictionary<int, List<int>> settingsValuesIndices;
    /// <summary>
    /// The currently selected option of each row; the position in this list equals the row key.
    /// </summary>
    private List<int> optionItemsCounterList;
    [SerializeField] private Button sfxButton;
    [SerializeField] private Button musicbutton;
    [SerializeField] private Button qualityButton;
    [SerializeField] private Button gearsbutton;
    [SerializeField] private Button languageButton;
    [SerializeField] private Button regionButton;
    [SerializeField] private Slider sfxSlider, musicSlider, smokeOpacitySlider;
    /// <summary>
    /// Filled on the first enableSounds call, so it holds only the SoundEnablers that existed at
    /// that moment.
    /// </summary>
    private SoundEnabler[] soundEnablers;
    private string currentLanguageString;
 [SerializeField] private Text wheelNameText;


 /// <summary>
 /// Highest row index that vertical navigation can reach: length-1 when the wheel row is shown,
 /// length-2 when it is hidden.
 /// </summary>
 private int totalMenuItemsCount;
 /// <summary>
 /// Wheel state from the previous frame, used to notice a disconnect.
 /// </summary>
 private bool wheelIsConnected;

 [SerializeField] private Transform[] TabButtons;
 [SerializeField] private Transform[] TabContents;
 private int tabsCounter;


 private int[] settingsIndices = {0,0,1,0};

 protected override void OnEnable()
    {
        base.OnEnable();

        // The device list is read and the value discarded, so only the property access itself has
        // any effect.
        CarInputActions.Instance().initListeners();
        _ = InControl.InputManager.Devices;
        // Rebuilt on every enable, so the localized quality and gear labels follow the current
        // language.
        settingsValues = new Dictionary<int, List<string>>();

            settingsValues[0] = new List<string> { "<Off>", "<On>" };
            settingsValues[1] = new List<string> { "<Off>", "<On>" };
            settingsValues[2] = new List<string> { "<" + GleyLocalization.Manager.GetText(WordIDs.quality_low) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.quality_medium) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.quality_high) + ">" };
            settingsValues[3] = new List<string> { "<" + GleyLocalization.Manager.GetText(WordIDs.automatic_id) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.manual_id) + ">" };

            // Must run before the language button label is set below, which uses
            // currentLanguageString.
            refreshCurrentLanguageString();


            // This list only sets how many entries row 4 has. The button shows
            // currentLanguageString instead of an entry chosen by the counter.
            settingsValues[4] = SupportedLanguagesStringClass.supportedLanguages;
            settingsValues[5] = new List<string> { "eu", "us", "asia", };



        // init list that contains index for each options list, it's a cyclic index system. we can navigate through the options using a cyclic index;
        settingsValuesIndices = new Dictionary<int, List<int>>();
        optionItemsCounterList = new List<int>();

        // Creates one index list and one zero counter per row (six rows). The counters must exist
        // before the saved values below are written into positions 2–5.
        for (int i = 0; i < settingsValues.Values.Count; i++)
        {

            initIndicesList(i, settingsValues, settingsValuesIndices);
            optionItemsCounterList.Add(0);
        }


        // Saved levels are stored as fractions and scaled by sfxSlider.maxValue; for example, a
        // saved 0.5 with a maximum of 100 shows 50. sliderActions divides by 100 on save, so the
        // round trip matches when that maximum is 100.
        sfxSlider.value = SavesManager.GetFloat("sfx", 1) * sfxSlider.maxValue;
        musicSlider.value = SavesManager.GetFloat("music", 0.2f) * sfxSlider.maxValue;
       // Smoke opacity is pushed to the material immediately, not only when its slider moves.
       float smokeValue= SavesManager.GetFloat("smokeOpacity", 1);
        setSmokeOpacity( smokeValue);
        smokeOpacitySlider.value = smokeValue * sfxSlider.maxValue;

        // Defaults are quality 2 (high), then gear, language and region 0.
        optionItemsCounterList[2] = SavesManager.GetInt("quality", 2);
        optionItemsCounterList[3] = SavesManager.GetInt("gear", 0);
        optionItemsCounterList[4] = SavesManager.GetInt("language", 0);
        optionItemsCounterList[5] = SavesManager.GetInt("currentRegion", 0);

        // Caps quality at 2 so the label lookup stays inside the three-entry list; a saved 5
        // becomes 2.
        optionItemsCounterList[2] = optionItemsCounterList[2] > 2 ? 2 : optionItemsCounterList[2];
        qualityButton.transform.GetChild(0).GetComponent<Text>().text = settingsValues[2][optionItemsCounterList[2]];
        gearsbutton.transform.GetChild(0).GetComponent<Text>().text = settingsValues[3][optionItemsCounterList[3]];
        languageButton.transform.GetChild(0).GetComponent<Text>().text = currentLanguageString;
        regionButton.transform.GetChild(0).GetComponent<Text>().text = settingsValues[5][optionItemsCounterList[5]];

        // Highlights whichever row MenuBase currently has selected.
        activateItem(currentMenuItemNavigationIndex);
    }


 /// <summary>
 /// Gives the row at index the active colour on its first child's Button graphic and the active
 /// scale. Every other row whose button exists and is enabled gets the inactive colour and scale.
 /// Rows with a missing or disabled button keep their current look. When the array is non-empty,
 /// index must lie within it.
 /// </summary>
 protected override void activateItem(int index)
 {
  Button currentbutton = null;
  if (menuItemsArray.Length > 0)
  {
   currentbutton = menuItemsArray[index].GetChild(0).GetComponent<Button>();
  }
  if (currentbutton && currentbutton.enabled)
  {
   currentbutton.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
   menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
  }

  // inactivating other itemMenu
  for (int i = 0; i < menuItemsArray.Length; i++)
  {
   Transform item = menuItemsArray[i];
   if (i != index)
   {
    Button itemButton = menuItemsArray[i].GetChild(0).GetComponent<Button>();
    if (itemButton && itemButton.enabled)
    {
     itemButton.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
     item.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
    }
   }
  }
 }


 public override void Start()
    {
        // Unity runs OnEnable before Start, so settingsValues already exists and Refresh below
        // does its work.
        base.Start();

        Refresh();

    }

 /// <summary>
 /// Treats the last row as the steering-wheel row. It is shown and named while the wheel is
 /// initialized, and hidden otherwise, with the navigation range changed to match.
 /// </summary>
 private void updateWheelSettings()
 {
  if (GameUtils.wheelInitialized)
  {
   menuItemsArray[menuItemsArray.Length-1].gameObject.SetActive(true);
   // Writes the wheel name both to the row's label and to wheelNameText.
   menuItemsArray[menuItemsArray.Length - 1].GetChild(0).GetChild(0).GetComponent<Text>().text = wheelNameText.text = GameUtils.steeringWheelName;
   totalMenuItemsCount = menuItemsArray.Length-1;
   wheelIsConnected = true;

  }
  else
  {
   menuItemsArray[menuItemsArray.Length - 1].gameObject.SetActive(false);
   
   totalMenuItemsCount = menuItemsArray.Length-2;
   // If the wheel just disconnected while its row was selected, selection jumps back to row 0 so
   // no hidden row stays highlighted.
   if (wheelIsConnected && currentMenuItemNavigationIndex==menuItemsArray.Length-1)
   {
    currentMenuItemNavigationIndex = 0;
    
    activateItem(currentMenuItemNavigationIndex);
   }
   wheelIsConnected = false;


  }
 }


 /// <summary>
 /// Does nothing before OnEnable has built settingsValues. Rebuilds the quality and gear labels
 /// from the current localization and reapplies them with the saved counters. The language label
 /// reuses the stored currentLanguageString without recomputing it.
 /// </summary>
 public void Refresh()
    {
        if (settingsValues != null)
        {
            settingsValues[2] = new List<string> { "<" + GleyLocalization.Manager.GetText(WordIDs.quality_low) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.quality_medium) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.quality_high) + ">" };
            settingsValues[3] = new List<string> { "<" + GleyLocalization.Manager.GetText(WordIDs.automatic_id) + ">", "<" + GleyLocalization.Manager.GetText(WordIDs.manual_id) + ">" };

            gearsbutton.transform.GetChild(0).GetComponent<Text>().text = settingsValues[3][optionItemsCounterList[3]];
            qualityButton.transform.GetChild(0).GetComponent<Text>().text = settingsValues[2][optionItemsCounterList[2]];
            languageButton.transform.GetChild(0).GetComponent<Text>().text = currentLanguageString;
        }
    }

 private void refreshCurrentLanguageString()
 {
  SupportedLanguages current = GleyLocalization.Manager.GetCurrentLanguage();
  currentLanguageString=SupportedLanguagesObjectClass.getCurrentLanguageString(current);
 }

 /// <summary>
 /// Fills outPutDict[index] with 0..n-1 for the n labels of that row; three quality labels give [0,
 /// 1, 2].
 /// </summary>
 private void initIndicesList(int index, Dictionary<int, List<string>> inputDict, Dictionary<int, List<int>> outPutDict)
    {
        outPutDict[index] = new List<int>();
        for (int i = 0; i < inputDict[index].Count; i++)
        {
            outPutDict[index].Add(i);
        }
    }
    /// <summary>
    /// Wheel availability is updated last, so a connect or disconnect changes the navigation range
    /// from the next frame on.
    /// </summary>
    void Update()
    {
        if (!menuActivated) return;
        VerticalInput();
        BackInput();
        HorizontalInput();
       
        UpdateChooseButtonScontainers();
        ChooseInput();
        updateWheelSettings();
    }

    /// <summary>
    /// A negative direction moves down (the index grows) and wraps from totalMenuItemsCount to 0; a
    /// positive one wraps from 0 to totalMenuItemsCount. With total 6, index 6 and direction -1
    /// gives 0.
    /// </summary>
    protected override void NavigateThroughMenuItems(float direction)
    {
        if (direction < 0)
        {
            if (currentMenuItemNavigationIndex == totalMenuItemsCount)
            {
                currentMenuItemNavigationIndex = 0;
            }
            else currentMenuItemNavigationIndex++;
        }
        else
        {
            if (currentMenuItemNavigationIndex == 0)
            {
                currentMenuItemNavigationIndex = totalMenuItemsCount;
            }
            else currentMenuItemNavigationIndex--;
        }
        activateItem(currentMenuItemNavigationIndex);

    }

    private void UpdateChooseButtonScontainers()
    {
        
        // The choose prompt appears only on the last two rows, which are never cycled
        // horizontally.
        if (currentMenuItemNavigationIndex >= menuItemsArray.Length -2)
        {
            ChooseContainer.SetActive(true);
        }
        else
        {
            ChooseContainer.SetActive(false);
        }

    }

    /// <summary>
    /// Adds the raw axis value on every frame the stick is held; a stick at 0.8 adds 0.8 per frame.
    /// The saved value is the slider value divided by 100. Sounds and smoke are then reapplied from
    /// the saved values, whichever slider moved.
    /// </summary>
    private void sliderActions(Slider slider, float sliderValue, string saveKey)
    {
        slider.value += sliderValue;
        // save data
        float value = slider.value / 100;
        SavesManager.SetFloat(saveKey, value);
        enableSounds();
        setSmokeOpacity();
    }

    /// <summary>
    /// Saves the chosen option index, saves its label under "displayname_" plus the key for display
    /// elsewhere, shows the label on the button's first child and plays a click.
    /// </summary>
    private void settingsButtonOnOff(Button button, string saveKeyName, int menuItemIndex, int menuItemOptionsIndex, bool shouldChangeColor = true)
    {

        SavesManager.SetInt(saveKeyName, menuItemOptionsIndex);
        string currentLabel = settingsValues[menuItemIndex][menuItemOptionsIndex];
        // used to display the save value in some ui elemens
        SavesManager.SetString("displayname_" + saveKeyName, currentLabel);
     

        button.transform.GetChild(0).GetComponent<Text>().text = currentLabel;
        PlayMenuSelectionClick();


    }

    /// <summary>
    /// Works in two stages. Slider rows react continuously while |axis| is at least 0.5. Option
    /// rows step once per push, because canChooseHorizontal only re-arms when the axis returns to
    /// exactly 0.
    /// </summary>
    protected override void HorizontalInput()
    {
        float direction= CarInputController.getLeftStickHorizontalAxis();
        float sliderThreshold = 0.5f;

        switch (currentMenuItemNavigationIndex)
        {
            case 0: if (Mathf.Abs(direction) >= sliderThreshold) { sliderActions(sfxSlider, direction, "sfx"); }; break;
            case 1: if (Mathf.Abs(direction) >= sliderThreshold) { sliderActions(musicSlider, direction, "music"); }; break;
            case 6: if (Mathf.Abs(direction) >= sliderThreshold) { sliderActions(smokeOpacitySlider, direction, "smokeOpacity"); }; break;


        }

        if (!canChooseHorizontal)
        {
            if (direction == 0)
            {
                canChooseHorizontal = true;
            }
            else return;
        }

        if (direction != 0)
        {
            canChooseHorizontal = false;

           

            // The last two rows have no options; the latch is already set, so holding the stick
            // does not repeat.
            if (currentMenuItemNavigationIndex >= menuItemsArray.Length - 2) return;
            // The step is ±1 from Sign, with wrap-around. Quality at 2 pushed right gives 3, which
            // is past the last index 2, so it becomes 0. At 0 pushed left it becomes -1, so it
            // wraps to 2.
            optionItemsCounterList[currentMenuItemNavigationIndex] += (int)Mathf.Sign(direction);

            if (optionItemsCounterList[currentMenuItemNavigationIndex] > settingsValuesIndices[currentMenuItemNavigationIndex][settingsValuesIndices[currentMenuItemNavigationIndex].Count - 1])
            {
                optionItemsCounterList[currentMenuItemNavigationIndex] = 0;
            }
            else if (optionItemsCounterList[currentMenuItemNavigationIndex] < 0)
            {
                optionItemsCounterList[currentMenuItemNavigationIndex] = settingsValuesIndices[currentMenuItemNavigationIndex][settingsValuesIndices[currentMenuItemNavigationIndex].Count - 1];
            }



            switch (currentMenuItemNavigationIndex)
            {
                case 2:
                    settingsButtonOnOff(qualityButton, "quality", currentMenuItemNavigationIndex, optionItemsCounterList[currentMenuItemNavigationIndex]);
                    // Reads back the index just saved and maps quality 0, 1 and 2 to Unity quality
                    // levels 1, 2 and 5. The true argument applies expensive changes as well.
                    int currentQualityIndex= SavesManager.GetInt("quality", 2);
                    int qualityUnityEnumValue = -1;
                    switch (currentQualityIndex)
                    {
                        case 0: qualityUnityEnumValue = 1; break;
                        case 1: qualityUnityEnumValue = 2; break;
                        case 2: qualityUnityEnumValue = 5; break;
                    }
                    QualitySettings.SetQualityLevel(qualityUnityEnumValue,true); 
                    break;
                case 3:
                    settingsButtonOnOff(gearsbutton, "gear", currentMenuItemNavigationIndex, optionItemsCounterList[currentMenuItemNavigationIndex]);
                    // Stores the saved gear index, which follows the label order: 0 automatic, 1
                    // manual.
                    GameUtils.isManual = SavesManager.GetInt("gear", 1);
                    break;
                case 4:

                    // The language row ignores its counter and asks the localization manager for
                    // the next or previous language, then shows that language's string.
                    if (direction > 0)
                    {
                        GleyLocalization.Manager.NextLanguage();
                    }
                    else
                    {
                        GleyLocalization.Manager.PreviousLanguage();
                    }
                    refreshCurrentLanguageString();
       

                    languageButton.transform.GetChild(0).GetComponent<Text>().text = currentLanguageString;
                    GleyLocalization.Manager.SetCurrentLanguage(GleyLocalization.Manager.GetCurrentLanguage());
                    break;
                // Region is saved twice: as an index and, on the next line, as its code string
                // from row 5 ("eu", "us" or "asia").
                case 5: settingsButtonOnOff(regionButton, "currentRegion", currentMenuItemNavigationIndex, optionItemsCounterList[currentMenuItemNavigationIndex],false);
          SavesManager.SetString("currentRegionString", settingsValues[5][optionItemsCounterList[5]]);
                    break;

        }




        }

        }

 /// <summary>
 /// Pushes the saved sfx and music levels, with the same defaults as OnEnable, to every cached
 /// SoundEnabler.
 /// </summary>
 public void enableSounds()
 {
  if (soundEnablers==null)  soundEnablers = FindObjectsOfType<SoundEnabler>();

        float sfx = SavesManager.GetFloat("sfx", 1);
        float music = SavesManager.GetFloat("music", 0.2f);
        foreach (SoundEnabler soundEnabler in soundEnablers)
        {
            soundEnabler.enableSounds(sfx, music);
        }

    }

 /// <summary>
 /// The value -1 means no value was passed, so the saved opacity is used. Only the alpha of
 /// _TintColor changes; its RGB is kept.
 /// </summary>
 private void setSmokeOpacity(float value=-1)
 {
  float opacity= 1;
  if (value == -1) { opacity = SavesManager.GetFloat("smokeOpacity", 1); }
  else { opacity = value; }
  Color colorValue= smokeMaterial.GetColor("_TintColor");
  smokeMaterial.SetColor("_TintColor",new Color(colorValue.r ,colorValue.g, colorValue.b, opacity));

 }

}
