/*
 * Lets the player rebind car input actions with InControl. Row i of menuItemsArray shows
 * CarInputActions.AllActions[i]. Each row has two columns, 0 for the keyboard label and 1 for the
 * gamepad label, switched with the horizontal stick. Choosing a row starts listening for a new
 * binding in the selected column; the ListenOptions callbacks set in Start end that state, redraw
 * the labels and restore the select button. While listenForBinding is true, Update ignores all
 * menu input, so keys pressed during capture do not navigate.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;



public class ControllerMappingSettingsMenu : MenuBase
{

    /// <summary>
    /// True from the moment ChooseMenuItem starts a capture until one of the ListenOptions
    /// callbacks ends it; it blocks both navigation and going back.
    /// </summary>
    private bool listenForBinding;
    private PlayerAction currentPlayerActionToBind;
    /// <summary>
    /// Selected column, only ever 0 or 1; it picks which existing binding is replaced and which
    /// column glows.
    /// </summary>
    private int currentColumnCounter;
    [SerializeField]
    private GameObject selectButton;
    public override void Start()
    {
        base.Start();
        CarInputActions.Instance().initListeners();
        CarInputActions.Instance().ListenOptions.OnBindingFound = (action, binding) => {
            // Pressing Escape cancels the capture: listening stops, the labels and column
            // highlight are restored, and returning false keeps Escape from being added as a
            // binding. Any other input returns true so InControl continues with it.
            if (binding == new KeyBindingSource(InControl.Key.Escape))
            {
                action.StopListeningForBinding();
                listenForBinding = false;
                refreshControllerMappingValues();
                menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().keyboardAndGamePadMappingLoop(currentColumnCounter, false);
                selectButton.SetActive(true);
                return false;
            }
            return true;
        };

        // After a binding is accepted the labels are redrawn and the bindings are saved right
        // away. The options outlive the scene, so this menu's handlers replace the last one's.
        CarInputActions.Instance().ListenOptions.OnBindingAdded = (action, binding) =>
        {
            Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
            listenForBinding = false;
            refreshControllerMappingValues();
            menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().keyboardAndGamePadMappingLoop(currentColumnCounter, false);
            CarInputActions.Instance().saveBindings();
            selectButton.SetActive(true);
        };

        // Only clears the flag, so Update resumes menu input.
        CarInputActions.Instance().ListenOptions.OnBindingRejected = (action, binding, reason) =>
        {
            Debug.Log("Binding rejected... " + reason);
            listenForBinding = false;
        };

        // Labels are filled before the first row is highlighted.
        refreshControllerMappingValues();
        activateItem(currentMenuItemNavigationIndex);
    }

   


    /// <summary>
    /// Assumes AllActions has at least as many entries as there are rows, since row i reads
    /// AllActions[i]. With no bindings, both labels are cleared. With one, its device class decides
    /// which column shows it. With two, binding 0 goes to the keyboard column and binding 1 to the
    /// gamepad column whatever their devices. With three or more, the labels are left unchanged.
    /// </summary>
    void refreshControllerMappingValues()
    {

       

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
           int playerActionBindingsCount=  CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings.Count;
            if (playerActionBindingsCount == 0)
            {
                menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setKeyBoardValueName("");
                menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setGamePadValueName("");
            }
            
            if (playerActionBindingsCount == 1)
            {
                if (CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings[0].DeviceClass == InputDeviceClass.Keyboard)
                {
                    menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setKeyBoardValueName(CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings[0].Name);
                    menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setGamePadValueName("");
                }
                else
                {
                    menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setKeyBoardValueName("");
                    menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setGamePadValueName(CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings[0].Name);
                }
            }
            
            if( playerActionBindingsCount==2)
            {
                menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setKeyBoardValueName(CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings[0].Name);
                menuItemsArray[i].GetComponent<WheelMappingUIComponent>().setGamePadValueName(CarInputActions.Instance().AllActions[i].PlayerActionRef.Bindings[1].Name);
            }
        }
    }

    protected override  void ChooseMenuItem(int back = 0)
    {

        // Back is ignored while a capture is running.
        if (back == -1)
        {
            if (!listenForBinding)
            {
                goBackEvent.Invoke();
            }
            
        }
        else
        {
            if (!listenForBinding)
            {
                listenForBinding = true;
                CarInputActions.InputActionObject inputActionObject = CarInputActions.Instance().AllActions[currentMenuItemNavigationIndex];
                currentPlayerActionToBind = inputActionObject.PlayerActionRef;
                // With zero or one binding, the new one is added. With two or more, the binding at
                // the selected column index is replaced; for example, column 1 replaces
                // Bindings[1], the one shown in the gamepad label.
                if (inputActionObject.PlayerActionRef.Bindings.Count <= 1)
                {
                    currentPlayerActionToBind.ListenForBinding();
                }
                else
                {
                    currentPlayerActionToBind.ListenForBindingReplacing(inputActionObject.PlayerActionRef.Bindings[currentColumnCounter]);
                }

                menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().keyboardAndGamePadMappingLoop(currentColumnCounter, true);
                // The select button stays hidden until a callback in Start ends the capture.
                selectButton.SetActive(false);
            }
           
        }
        // The click plays on every call, including a back press that was ignored.
        PlayMenuSelectionClick();
    }

    /// <summary>
    /// Highlights the given row through the Button on its first child, setting its colour, scale
    /// and the glow on the selected column. Every other row with an enabled Button gets the
    /// inactive colour and scale and has both column glows turned off. Rows whose Button is missing
    /// or disabled are left alone.
    /// </summary>
    protected override void activateItem(int index)
    {

        Button itemButton = null; ;
        if (menuItemsArray.Length != 0)
        {
            itemButton = menuItemsArray[index].GetChild(0).GetComponent<Button>();
        }



       
        

        if (itemButton)
        {
            if (itemButton.enabled)//called when changed item
            {
                itemButton.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
                menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
                menuItemsArray[index].GetComponent<WheelMappingUIComponent>().startGlow(currentColumnCounter, true);
            }
           
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform child = menuItemsArray[i];
            if (i != index)
            {
                Button otherItemButton = menuItemsArray[i].GetChild(0).GetComponent<Button>();
                if (otherItemButton )
                {
                    if (otherItemButton.enabled)
                    {
                        otherItemButton.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                        child.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);

                        child.GetComponent<WheelMappingUIComponent>().startGlow(0, false);
                        child.GetComponent<WheelMappingUIComponent>().startGlow(1, false);
                    }
                   
                }
            }


        }
    }

    protected override  void HorizontalInput()
    {
        // The axis is negated, but since there are only two columns, either direction just toggles
        // between them.
        float horizontalAxis = -CarInputController.getLeftStickHorizontalAxis();

        // After a move, the stick has to return to exactly 0 before the next toggle, so holding it
        // flips the column once.
        if (!canChooseHorizontal)
        {
            if (horizontalAxis == 0)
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
            menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().startGlow(currentColumnCounter, false);

            currentColumnCounter = currentColumnCounter == 0 ? 1 : 0;

            menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().startGlow(currentColumnCounter, true);
            PlayMenuNavigationClick();


        }

    }


    /// <summary>
    /// Base input is polled only while the menu is active and no capture is running.
    /// </summary>
    private void Update()
    {

        if (!menuActivated || listenForBinding) return;
        VerticalInput();
        HorizontalInput();
        ChooseInput();
        BackInput();
    }

}
