/*
 * Runs a garage menu navigated with horizontal input, choose and back, and only while
 * menuActivated is set. activateItem highlights one item by tinting the Button on its child 0,
 * scaling it up and showing its child 1. It reverts every other item that has a Button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GarageMenu : MenuBase
{

    public override void Start()
    {
        base.Start();
        // The first item is highlighted when the menu starts.
        activateItem(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    void Update()
    {
        if (!menuActivated)
        {
            return;
        }
        HorizontalInput();
        ChooseInput();
        BackInput();
    }

    /// <summary>
    /// Items whose child 0 has no Button keep their current color, scale and child 1 state.
    /// </summary>
    protected override void activateItem(int index)
    {
        Button carButton = null;

        if (menuItemsArray.Length > 0)
        {
            carButton = menuItemsArray[index].GetChild(0).GetComponent<Button>();
        }

        if (carButton)
        {
            carButton.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, 255);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
            menuItemsArray[index].GetChild(1).gameObject.SetActive(true);
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform carMenuitem = menuItemsArray[i];
            if (i != index)
            {
                Button btn = menuItemsArray[i].GetChild(0).GetComponent<Button>();

                if (btn)
                {
                    btn.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, 255);
                    carMenuitem.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                    menuItemsArray[i].GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }

}
