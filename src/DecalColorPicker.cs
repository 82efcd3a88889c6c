/*
 * Colour picker for one decal, laid out as a grid of swatches in rows of ten.
 * initializeWithDecalArrayElement flattens the swatches from all parents into menuItemsArray,
 * remembers the decal's starting colour and preselects the swatch that matches it. Every stick
 * move wraps around the grid and, through activateItem, immediately previews the swatch colour on
 * the decal and its optional mirror. Choosing keeps the previewed colour and back restores the
 * starting one; both then hand control back to EditDecalsMenu.
 */
using UnityEngine;
using Knife.DeferredDecals;
using UnityEngine.UI;

public class DecalColorPicker : MenuBase
{
    [SerializeField]
    private Transform[] menuItemsParent;
    [SerializeField]
    private Transform selectionMark;
    private EditDecalsMenu editDecalsMenu;
    private Decal currentDecal;
    private Decal mirrorDecal;

    /// <summary>
    /// Colour to restore when the picker is left with back.
    /// </summary>
    private Color startColor;

    /// <summary>
    /// Row width of the swatch grid; both wrap-around calculations depend on it.
    /// </summary>
    private int colorPickerDeltaStep = 10;

    public override void Start()
    {
        base.Start();
       
    }

    public void initializeWithDecalArrayElement(EditDecalsMenu editDecalsMenu,Decal currentDecal,Decal mirrorDecal=null)
    {
        this.editDecalsMenu = editDecalsMenu;
        this.currentDecal = currentDecal;
        this.mirrorDecal = mirrorDecal;
        startColor = currentDecal.InstancedColor;

        #region ASSIGNING ITEMS
        int assignedItems = 0;

        foreach (var item in menuItemsParent)
        {
            assignedItems += item.childCount;
        }

        // Swatches are copied parent by parent in each parent's child order, so flat indices
        // follow that order.
        menuItemsArray = new Transform[assignedItems];


        int counter = 0;

        for (int i = 0; i < menuItemsParent.Length; i++)
        {
            foreach (Transform child in menuItemsParent[i])
            {

                menuItemsArray[counter] = child;

                counter += 1;
            }

        }

        //determine initial selection item
        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            // Exact colour match on the swatch Image; if none matches, the previous navigation
            // index is kept.
            if( menuItemsArray[i].GetComponent<Image>().color == currentDecal.GetComponent<Decal>().InstancedColor)
            {
                currentMenuItemNavigationIndex = i;
                break;
            }


        }

        #endregion



        activateItem(currentMenuItemNavigationIndex);


    }
    protected override void HorizontalInput()
    {

        float horizontalAxis = CarInputController.getLeftStickHorizontalAxis();

        if (!canChooseHorizontal)
        {
            //the joystick has already been used for choosing an item, it must be released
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

            if (horizontalAxis > 0)
            {
                // Wraps within the row: with rows of ten, moving right from index 9 goes to 0, and
                // from 19 to 10.
                if ((currentMenuItemNavigationIndex + 1) % colorPickerDeltaStep == 0)
                {
                    currentMenuItemNavigationIndex -= colorPickerDeltaStep - 1;


                }//back to first row elelement on the same row
                else
                {
                    currentMenuItemNavigationIndex += 1;
                }

            }
            else
            {

                // Moving left from a row's first swatch, e.g. index 10, goes to its last, 19.
                if (currentMenuItemNavigationIndex % colorPickerDeltaStep == 0)
                {

                    currentMenuItemNavigationIndex += colorPickerDeltaStep - 1;


                }//go to last element on the row
                else
                {
                    currentMenuItemNavigationIndex -= 1;
                }
            }


            PlayMenuNavigationClick();

            activateItem(currentMenuItemNavigationIndex);
        }

    }


    protected override void VerticalInput()
    {

        float verticalAxis = CarInputController.getLeftStickVerticalAxis();

        if (!canChooseVertical)
        {
            //the joystick has already been used for choosing an item, it must be released
            if (verticalAxis == 0)
            {
                canChooseVertical = true;
            }
            else
            {
                return;
            }

        }


        if (verticalAxis != 0)
        {
          
            canChooseVertical = false;

            // A negative axis moves down a row. With 30 swatches, moving down from 25 wraps to 25
            // + 10 - 30 = 5.
            if (verticalAxis < 0)
            {
                if (currentMenuItemNavigationIndex + colorPickerDeltaStep > menuItemsArray.Length - 1)
                {
                    currentMenuItemNavigationIndex = currentMenuItemNavigationIndex + colorPickerDeltaStep - menuItemsArray.Length;
                }
                else
                {
                    currentMenuItemNavigationIndex += colorPickerDeltaStep;
                }

            }
            else
            {
                // Moving up from 3 with 30 swatches wraps to 30 - (10 - 3) = 23, the same column
                // in the bottom row.
                if (currentMenuItemNavigationIndex - colorPickerDeltaStep < 0)
                {
                    currentMenuItemNavigationIndex = (menuItemsArray.Length) - (colorPickerDeltaStep - currentMenuItemNavigationIndex);
                }
                else
                {
                    currentMenuItemNavigationIndex -= colorPickerDeltaStep;
                }

            }


            PlayMenuNavigationClick();

            activateItem(currentMenuItemNavigationIndex);
        }

    }

    /// <summary>
    /// Moves the selection mark onto the swatch and applies its colour to the decal and, if set,
    /// the mirror decal, so every move previews live.
    /// </summary>
    protected override void activateItem(int index)
    {
        selectionMark.transform.position = menuItemsArray[index].position;
        currentDecal.InstancedColor = menuItemsArray[index].GetComponent<Image>().color;
        if(mirrorDecal!=null)
        {
            mirrorDecal.InstancedColor = menuItemsArray[index].GetComponent<Image>().color;

        }

        
    }

    protected override void ChooseMenuItem(int back = 0)
    {
        PlayMenuSelectionClick();
        // Back undoes the preview by restoring the colour captured at initialisation; a normal
        // choice leaves the previewed colour in place.
        if (back == -1)
        {
            currentDecal.GetComponent<Decal>().InstancedColor = startColor;
            if (mirrorDecal != null)
            {
                mirrorDecal.InstancedColor = startColor;

            }
        }

        // Called on both paths, so EditDecalsMenu regains control either way.
        editDecalsMenu.colorChosenFromPicker();
    }




    /// <summary>
    /// Polls input every frame the component is enabled, with no menuActivated check.
    /// </summary>
    void Update()
    {
        HorizontalInput();
        VerticalInput();
        BackInput();
        ChooseInput();
    }
}
