/*
 * Runs a graphics settings menu in which each row cycles through a fixed list of options with the
 * left stick, saves the chosen index and applies it to the scene. On enable it rebuilds the option
 * labels, reads the saved indices with per-row defaults, shows them and highlights the current
 * row. While the menu is active, a horizontal push moves the current row's index with wrap-around.
 * settingsButtonOnOff then stores and displays it, and updateGraphics applies it. One row position
 * selects the label list, save key, counter and graphics case together.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// graphics settings menu and functionality
/// </summary>
public class GraphicsSettingsMenu : MenuBase
{
    /// <summary>
    /// Option labels per row, keyed 0 to 4: resolution, antialiasing, ambient occlusion, motion
    /// blur and shadows, matching the cases in updateGraphics.
    /// </summary>
    Dictionary<int, List<string>> settingsValues;
    /// <summary>
    /// For each row, the valid option indices 0..n-1; the last element is the highest index
    /// horizontal input may reach before wrapping.
    /// </summary>
    Dictionary<int, List<int>> settingsValuesIndices;
    string[] resolutionsArray = new string[] { "1920x1080", "1440x900", "1280x720", "1152×648" };
    /// <summary>
    /// Save keys by row position; the same position indexes settingsValues and
    /// optionItemsCounterList, so these orders have to stay aligned.
    /// </summary>
    string[] menuSaveStringItems = new string[] { "current_resolution", "current_antialiasing", "current_ambient_occlusion", "current_motion_blur", "current_shadowsQuality", "current_Fps_Value" };

    //menus counters
    List<int> optionItemsCounterList;//stores current menu items index

    /// <summary>
    /// reset menu level when button is enabled
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Everything is rebuilt on each enable, so the labels take the current localization text
        // for the yes, no and quality words.
        optionItemsCounterList = new List<int>();
        settingsValues = new Dictionary<int, List<string>>();
        settingsValues[0] = new List<string> { "< " + GameUtils.resolutionWidthValues[0] + "x" + GameUtils.resolutionheightValues[0] + " >",
                                              "< " + GameUtils.resolutionWidthValues[1] + "x" + GameUtils.resolutionheightValues[1] + " >",
                                              "< " + GameUtils.resolutionWidthValues[2] + "x" + GameUtils.resolutionheightValues[2] + " >",
                                              "< " + GameUtils.resolutionWidthValues[3] + "x" + GameUtils.resolutionheightValues[3] + " >" };
        settingsValues[1] = new List<string> { "< No >",
                                                "< FXAA >",
                                                "< SMAA >",
                                                "< TAA >"};
        settingsValues[2] = new List<string> { "< " + GleyLocalization.Manager.GetText(WordIDs.no_id).ToUpper() + " >",
                                               "< " + GleyLocalization.Manager.GetText(WordIDs.yes_id).ToUpper() + " >"};
        settingsValues[3] = new List<string> { "< " + GleyLocalization.Manager.GetText(WordIDs.no_id).ToUpper() + " >",
                                               "< " + GleyLocalization.Manager.GetText(WordIDs.yes_id).ToUpper() + " >"};

        settingsValues[4] = new List<string> { "< " + GleyLocalization.Manager.GetText(WordIDs.no_id).ToUpper() + " >",
                                               "< " + GleyLocalization.Manager.GetText(WordIDs.quality_low).ToUpper() + " >",
                                               "< " + GleyLocalization.Manager.GetText(WordIDs.quality_high).ToUpper() + " >"};

        settingsValuesIndices = new Dictionary<int, List<int>>();
        // settingsValues has five keys here, so rows 0 to 4 each get an index list and a counter
        // starting at 0.
        for (int i = 0; i < settingsValues.Values.Count; i++)
        {
            initIndicesList(i, settingsValues, settingsValuesIndices);
            optionItemsCounterList.Add(0);
        }

        // Saved indices replace the zeros. With nothing saved, the defaults are the first
        // resolution, TAA, ambient occlusion on, motion blur on and high shadows. The stored value
        // is used directly as a label index below.
        optionItemsCounterList[0] = SavesManager.GetInt(menuSaveStringItems[0], 0);
        optionItemsCounterList[1] = SavesManager.GetInt(menuSaveStringItems[1], 3);
        optionItemsCounterList[2] = SavesManager.GetInt(menuSaveStringItems[2], 1);
        optionItemsCounterList[3] = SavesManager.GetInt(menuSaveStringItems[3], 1);
        optionItemsCounterList[4] = SavesManager.GetInt(menuSaveStringItems[4], 2);

        // Expects menuItemsArray to hold one row per settingsValues key in the same order, with
        // each row's value label at child 1, then child 0.
        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            menuItemsArray[i].GetChild(1).GetChild(0).GetComponent<Text>().text = settingsValues[i][optionItemsCounterList[i]];
        }

        activateItem(currentMenuItemNavigationIndex);
    }

    /// <summary>
    /// initisalizses action lists
    /// </summary>
    /// <param name="index">dict key</param>
    /// <param name="inputDict">input dict</param>
    /// <param name="outPutDict">output dict</param>
    void initIndicesList(int index, Dictionary<int, List<string>> inputDict, Dictionary<int, List<int>> outPutDict)
    {
        // Replaces any list already stored under this key, so repeated calls rebuild it rather
        // than append to it.
        outPutDict[index] = new List<int>();
        for (int i = 0; i < inputDict[index].Count; i++)
        {
            outPutDict[index].Add(i);
        }
    }

    //on up or down keypress, check for which menu is active and sets buttons colors
    private void Update()
    {
        // Input is read only while this menu is the activated one.
        if (menuActivated == false)
        {
            return;
        }
        VerticalInput();
        HorizontalInput();
        BackInput();
    }

    void settingsButtonOnOff(Transform button, string saveKeyName, int menuItemIndex, int menuItemOptionsIndex, bool shouldChangeColor = true)
    {
        // The option index, not its label, is persisted under the row's key, which is the form
        // OnEnable reads back.
        SavesManager.SetInt(saveKeyName, menuItemOptionsIndex);
       
        string stuffToWrite = settingsValues[menuItemIndex][menuItemOptionsIndex];
        button.GetChild(1).GetChild(0).GetComponent<Text>().text = stuffToWrite;
        PlayMenuSelectionClick();
    }

    /// <summary>
    /// gets left stick horizontal input and changes settings
    /// </summary>
    protected override void HorizontalInput()
    {
        float horizontalAxis = CarInputController.getLeftStickHorizontalAxis();
        if (!canChooseHorizontal)
        {
            // Edge trigger: after a move, nothing changes until the stick returns to exactly zero,
            // so holding the stick moves only one step.
            if (horizontalAxis == 0)//wait for stick to reset to 0,0
            {
                canChooseHorizontal = true;
            }
            else
            {
                return;
            }
        }

        if (horizontalAxis != 0)
        {
            canChooseHorizontal = false;
            // One step in the push's direction, so a partial tilt such as 0.7 moves one option too.
            optionItemsCounterList[currentMenuItemNavigationIndex] += (int)Mathf.Sign(horizontalAxis);
            // Wrap-around uses the last entry of the row's index list as its highest option.
            // Example: antialiasing at 3 (TAA) pushed right becomes 4, which is above 3, so it
            // wraps to 0 (No). Pushed left from 0, it becomes -1 and wraps to 3.
            if (optionItemsCounterList[currentMenuItemNavigationIndex] > settingsValuesIndices[currentMenuItemNavigationIndex][settingsValuesIndices[currentMenuItemNavigationIndex].Count - 1])
            {
                optionItemsCounterList[currentMenuItemNavigationIndex] = 0;
            }
            else if (optionItemsCounterList[currentMenuItemNavigationIndex] < 0)
            {
                optionItemsCounterList[currentMenuItemNavigationIndex] = settingsValuesIndices[currentMenuItemNavigationIndex][settingsValuesIndices[currentMenuItemNavigationIndex].Count - 1];
            }
            // Saves and shows the new option before updateGraphics applies it from the same
            // counter entry.
            settingsButtonOnOff(menuItemsArray[currentMenuItemNavigationIndex], menuSaveStringItems[currentMenuItemNavigationIndex], currentMenuItemNavigationIndex, optionItemsCounterList[currentMenuItemNavigationIndex], true);
            updateGraphics();
        }
    }

    /// <summary>
    /// performs navigation for menu items
    /// /// </summary>
    protected override void activateItem(int index)
    {
        Button btnComponent = null;
        // With no rows there is nothing to highlight, and the loop below also does nothing.
        if (menuItemsArray.Length != 0)
        {
            btnComponent = menuItemsArray[index].GetChild(0).GetComponent<Button>();
        }

        if (btnComponent != null && btnComponent.enabled)
        {
            // The chosen row gets the active color and scale; a row without an enabled Button on
            // child 0 keeps its look.
            btnComponent.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
        }

        // Every other row with an enabled Button is reset to the inactive color and scale, so only
        // the chosen row looks highlighted.
        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform item = menuItemsArray[i];
            if (i != index)
            {
                Button localBtnComponent = menuItemsArray[i].GetChild(0).GetComponent<Button>();
                if (localBtnComponent != null && localBtnComponent.enabled)
                {
                    localBtnComponent.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                    item.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                }
            }
        }
    }

    void updateGraphics()
    {
        // The scene objects are looked up again on every call; FindObjectOfType returns the first
        // active object of that type it finds.
        UnityEngine.Rendering.PostProcessing.PostProcessLayer postProcessLayer = FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
        UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume = FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
        GameObject directionalLight = GameObject.Find("Directional Light");
        GameObject globalVolume = GameObject.Find("Global Volume");

        // Only the setting of the row being navigated is applied; the other settings keep whatever
        // state the scene already has.
        switch (currentMenuItemNavigationIndex)
        {
            case 0:
                // Width and height come from the same GameUtils index as the row's label, and the
                // resolution is set fullscreen.
                Screen.SetResolution(GameUtils.resolutionWidthValues[optionItemsCounterList[currentMenuItemNavigationIndex]], GameUtils.resolutionheightValues[optionItemsCounterList[currentMenuItemNavigationIndex]], true);
                break;
            case 1:
                // The cast relies on the label order matching the post-processing enum values: 0
                // No, 1 FXAA, 2 SMAA, 3 TAA.
                UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing antialiasing = (UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing)optionItemsCounterList[currentMenuItemNavigationIndex];
                postProcessLayer.antialiasingMode = antialiasing;
                break;
            case 2:
                UnityEngine.Rendering.PostProcessing.AmbientOcclusion ambientOcclussion;
                postProcessVolume.profile.TryGetSettings(out ambientOcclussion);
                // Index 0 (No) turns the effect off; any other index turns it on.
                ambientOcclussion.active = optionItemsCounterList[currentMenuItemNavigationIndex] == 0 ? false : true;

                break;
            case 3:
                UnityEngine.Rendering.PostProcessing.MotionBlur motionBlur;
                postProcessVolume.profile.TryGetSettings(out motionBlur);
                motionBlur.active = optionItemsCounterList[currentMenuItemNavigationIndex] == 0 ? false : true;
                break;
            case 4:
                // The index maps onto LightShadows by value: 0 None, 1 Hard (labelled low), 2 Soft
                // (labelled high).
                directionalLight.GetComponent<Light>().shadows = (LightShadows)optionItemsCounterList[currentMenuItemNavigationIndex];
                break;
            case 5:
                
                break;
            default:
                break;
        }
    }
}
