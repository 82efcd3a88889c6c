/*
 * Lets the player edit one colour of the current showroom car, main colour, disks or brakes, with
 * a free colour picker. On each enable it reruns base setup, loads the saved current car index and
 * gathers the swatches of every parent into one array. setColorChange picks the part and activates
 * its stored swatch index, which pushes the stored colour to the car and resets the picker's
 * starting colour. Update then writes the picker's live colour to that part every active frame,
 * while stick input moves through a grid of ten swatches per row, wrapping within rows and
 * columns.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorPickerMenu : MenuBase
{
    [SerializeField]
    FlexibleColorPicker colorPicker;

    [SerializeField]
    Transform carsArrayParent;
    [SerializeField] CarDataStorage[] carScriptableObjects;

    /// <summary>
    /// setColorChange casts its int argument to this: 0 is main colour, 1 disks, 2 brakes; any
    /// other value matches no case.
    /// </summary>
    public enum ColorChangeBehaviourType
    {
        mainColor,
        diskColor,
        BreakColor
               
    }

    [SerializeField] Transform[] MenuItemParents;

    int totalMenuItemsArraySize; 

    /// <summary>
    /// Swatches per grid row; horizontal moves wrap inside a row and vertical moves jump by this
    /// many.
    /// </summary>
    int colorPickerDeltaStep = 10;
    [SerializeField]
    Transform colorSelectionTransform;

    int currentCarIndex;
    ColorChangeBehaviourType currentColorChangeType;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Start is re-run on every enable so that base setup happens again each time the picker
        // opens, and the car to edit is the saved current car.
        base.Start();
        // The car is looked up by this index both among carsArrayParent's children and in
        // carScriptableObjects, so both must be in the same order.
        currentCarIndex = SavesManager.GetInt("current_car_key_", 0);

        initMenuItems();  
    }

    public void setColorChange(int colorChangeType)
    {
        currentColorChangeType = (ColorChangeBehaviourType)colorChangeType;

        // The stored index of that part on the current car becomes the highlighted swatch.
        switch (currentColorChangeType)
        {
            case ColorChangeBehaviourType.mainColor:
                activateItem(carScriptableObjects[currentCarIndex].mainColorIndex);
                break;
            case ColorChangeBehaviourType.diskColor:
                activateItem(carScriptableObjects[currentCarIndex].wheelsColorIndex);
                break;
            case ColorChangeBehaviourType.BreakColor:
                activateItem(carScriptableObjects[currentCarIndex].breaksColorIndex);
                break;

        }
    }

    void initMenuItems()
    {
        //initialising menu items
        totalMenuItemsArraySize = (MenuItemParents[0].childCount * 3);
        // The array holds three times the first parent's child count, filled in parent order: with
        // three parents of 10 children each, the second parent's swatches land at 10–19.
        menuItemsArray = new Transform[totalMenuItemsArraySize];
        int itemIndex = 0;
        for (int i = 0; i < MenuItemParents.Length; i++)
        {
            foreach (Transform colorItem in MenuItemParents[i])
            {
                menuItemsArray[itemIndex] = colorItem;
                itemIndex++;
            }
        }
    }

    private void Update()
    {
        if (!menuActivated)
            return;
        updateColor();
    }

    /// <summary>
    /// Applies the picker colour with index 0 every active frame, whichever swatch is selected, so
    /// any picker change shows on the car at once.
    /// </summary>
    void updateColor()
    {
        switch (currentColorChangeType)
        {
            case ColorChangeBehaviourType.mainColor:
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeCarMainColor(colorPicker.color, 0);
                break;
            case ColorChangeBehaviourType.diskColor:
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeDisksColor(colorPicker.color, 0);
                break;
            case ColorChangeBehaviourType.BreakColor:
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeBreaksColor(colorPicker.color, 0);
                break;
        }
        colorPicker.startingColor = colorPicker.color;  //when color is changed, the startingColor is also shifted to avoid back ct to true        
    }

    /// <summary>
    /// Applies the part's stored colour, not the picker's, together with the swatch index, and
    /// makes that colour the picker's starting colour.
    /// </summary>
    protected override void activateItem(int index)
    {
        Color currentColor = Color.white;
        switch (currentColorChangeType)
        {
            case ColorChangeBehaviourType.mainColor:
                currentColor = carScriptableObjects[currentCarIndex].carMainColor;
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeCarMainColor(currentColor, index);
                break;
            case ColorChangeBehaviourType.diskColor:
                currentColor = carScriptableObjects[currentCarIndex].wheelsColor;
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeDisksColor(currentColor, index);
                break;
            case ColorChangeBehaviourType.BreakColor:
                currentColor = carScriptableObjects[currentCarIndex].breaksColor;
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().ChangeBreaksColor(currentColor, index);
                break;
        }
        colorPicker.startingColor = currentColor;  //when color is changed, the startingColor is also shifted to avoid back ct to true        
    }

    /// <summary>
    /// Edge-triggered like VerticalInput: the stick must return to 0 between steps. Moving right
    /// from 19 gives (19 + 1) % 10 == 0, so 19 - 9 = 10; moving left from 10 gives 10 + 9 = 19.
    /// </summary>
    protected override void HorizontalInput()
    {
        float move = CarInputController.getLeftStickHorizontalAxis();

        if (!canChooseHorizontal)
        {
            if (move == 0)
            {
                canChooseHorizontal = true;
            }
            else
            {
                return;
            }
        }

        if (move != 0)
        {
            canChooseHorizontal = false;
            if (move > 0)
            {
                if ((currentMenuItemNavigationIndex + 1) % colorPickerDeltaStep == 0)
                {
                    //changing the navigation index for color squad
                    currentMenuItemNavigationIndex = currentMenuItemNavigationIndex - (colorPickerDeltaStep - 1);
                }
                else
                {                    
                    currentMenuItemNavigationIndex++;
                }
            }
            else
            {
                if (currentMenuItemNavigationIndex % colorPickerDeltaStep == 0)
                {
                    //changing the navigaation index for color squad in reverse mode
                    currentMenuItemNavigationIndex = currentMenuItemNavigationIndex + (colorPickerDeltaStep - 1);
                }
                else
                {                    
                    currentMenuItemNavigationIndex--;
                }
            }
            PlayMenuNavigationClick();
            activateItem(currentMenuItemNavigationIndex);
        }

    }
    /// <summary>
    /// Moves a full row, wrapping at the array ends and keeping the column. With 30 swatches,
    /// negative input from 25 gives 35 - 30 = 5, and positive input from 3 gives 30 - (10 - 3) =
    /// 23.
    /// </summary>
    protected override void VerticalInput()
    {
        float move = CarInputController.getLeftStickVerticalAxis();

        if (!canChooseVertical)
        {
            if (move == 0)
            {
                canChooseVertical = true;
            }
            else
            {
                return;
            }
        }

        if (move != 0)
        {
            canChooseVertical = false;

            if (move < 0)
            {
                if (currentMenuItemNavigationIndex + colorPickerDeltaStep > menuItemsArray.Length - 1)
                {
                    currentMenuItemNavigationIndex = (currentMenuItemNavigationIndex + colorPickerDeltaStep) - menuItemsArray.Length;
                }
                else
                {
                    currentMenuItemNavigationIndex = currentMenuItemNavigationIndex + colorPickerDeltaStep;
                }
            }
            else
            {
                if ((currentMenuItemNavigationIndex - colorPickerDeltaStep) < 0)
                {
                    currentMenuItemNavigationIndex = menuItemsArray.Length - (colorPickerDeltaStep - currentMenuItemNavigationIndex);
                }
                else
                {
                    currentMenuItemNavigationIndex = currentMenuItemNavigationIndex - colorPickerDeltaStep;
                }
            }

            PlayMenuNavigationClick();
            activateItem(currentMenuItemNavigationIndex);
        }
    }

}
