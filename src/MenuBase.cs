/*
 * Supplies shared menu behaviour: a list of item transforms, a current index moved by
 * edge-triggered stick input with wrap-around, highlighting by colour and scale, and per-item
 * UnityEvents fired on choose, plus a back event. Enabling the component activates the menu and
 * disabling deactivates it. Subclasses override the input, highlight and choose steps and the
 * empty network hooks. Audio source 0 plays the navigation click and source 1 the selection click.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class MenuBase : MonoBehaviour
{
    /// <summary>
    /// MainMenuCameraManager subscribes to this in its Start; OnCameraChangeEvent sends
    /// cameraViewPosition through it.
    /// </summary>
    [HideInInspector]
    public VectorUnityEvent CameraPositionChangeEvent;


    /// <summary>
    /// Read only by subclasses; the base activateItem colours items whether or not it is set.
    /// </summary>
    [SerializeField]
    protected bool menuItemActivationByColor = true;
    [SerializeField]
    protected float inActiveMenuItemScale = 1f;
    [SerializeField]
    protected Vector3 cameraViewPosition;

    protected bool menuActivated = false;

    [SerializeField]
    protected Transform[] menuItemsArray;

    [SerializeField]
    protected Color activeMenuItemColor;

    [SerializeField]
    protected Color inactiveMenuItemColor;

    [SerializeField]
    protected float activeMenuItemScale;

    [SerializeField]
    protected Animator menuAnimator;
    /// <summary>
    /// Indexes both menuItemsArray and menuItemChooseEvents, so menuItemChooseEvents needs at least
    /// as many entries as there are items.
    /// </summary>
    protected int currentMenuItemNavigationIndex = 0;
    protected int prevMenuItemNavigationIndex = 0;

    public UnityEvent[] menuItemChooseEvents;

    public UnityEvent goBackEvent;

    protected bool canChooseHorizontal = true;
    protected bool canChooseVertical = true;

    AudioSource[] audioSources;

    float normaMenuItemScale;
    public virtual void SetMenuActivated(bool menuActivated)
    {
        this.menuActivated = menuActivated;
    }

    /// <summary>
    /// OnEnable runs before Start, so a subclass that wants the menu inactive at first must clear
    /// menuActivated in Start, as MainMenu does.
    /// </summary>
    protected virtual void OnEnable()
    {
        menuActivated = true;
    }

    protected virtual void OnDisable()
    {
        menuActivated = false;
    }

    // Start is called before the first frame update
    public virtual void Start()
    {
        // Source 0 is the navigation click and source 1 the selection click; with fewer sources
        // the missing clicks stay silent. The cursor is hidden for every menu.
        audioSources = GetComponents<AudioSource>();
        Cursor.visible = false;
        if (menuItemsArray.Length > 0)
        {
            normaMenuItemScale = menuItemsArray[0].transform.localScale.x;
        }

    }

    protected void OnCameraChangeEvent()
    {
        CameraPositionChangeEvent.Invoke(cameraViewPosition);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void OnMenuStartIn()
    {

    }

    public virtual void OnMenuStartOut()
    {

    }

    protected void PlayMenuNavigationClick()
    {
        if (audioSources != null)
        {
            if (audioSources.Length > 0)
                audioSources[0].Play();
        }
    }

    protected void PlayMenuSelectionClick()
    {
        if (audioSources != null)
        {
            // The selection sound plays on a new temporary object destroyed after the clip length,
            // so it keeps playing even if this menu is disabled or its scene is left. Without a
            // second source no object is created and nothing plays.
            if (audioSources.Length > 1)
            {
                GameObject soundGameObject = new GameObject("chooseClickSound");
                soundGameObject.AddComponent<AudioSource>();
                soundGameObject.GetComponent<AudioSource>().clip = audioSources[1].clip;
                soundGameObject.GetComponent<AudioSource>().pitch = audioSources[1].pitch;


                // Volume comes from the saved sfx setting, default 1, rather than from source 1;
                // only its clip and pitch are copied.
                soundGameObject.GetComponent<AudioSource>().volume = SavesManager.GetFloat("sfx", 1f);
                soundGameObject.GetComponent<AudioSource>().Play();
                Destroy(soundGameObject, audioSources[1].clip.length);
            }
        }
    }

    /// <summary>
    /// Highlights only items whose child-0 Button is enabled, so a disabled item keeps whatever
    /// colour and scale it was given.
    /// </summary>
    protected virtual void activateItem(int index)
    {
        Button menuMainButton = null;

        if (menuItemsArray.Length > 0)
        {
            menuMainButton = menuItemsArray[index].GetChild(0).GetComponent<UnityEngine.UI.Button>();
        }

        if (menuMainButton && menuMainButton.enabled)
        {
            menuMainButton.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, 255);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
        }


        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform item = menuItemsArray[i];
            if (i != index)
            {
                Button menuMainButton2 = menuItemsArray[i].GetChild(0).GetComponent<UnityEngine.UI.Button>();

                if (menuMainButton2 && menuMainButton2.enabled)
                {
                    menuMainButton2.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, 255);
                    item.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                }
            }


        }
    }

    /// <summary>
    /// Edge-triggered: after one step the axis must read exactly 0 before the next, so holding the
    /// stick moves one item. The axis is negated, so a positive stick value steps to the next
    /// index; e.g. 1 becomes -1, which NavigateThroughMenuItems treats as next.
    /// </summary>
    protected virtual void HorizontalInput()
    {
        float xMovement = -CarInputController.getLeftStickHorizontalAxis();

        if (!canChooseHorizontal)
        {
            if (xMovement == 0)
            {
                canChooseHorizontal = true;
            }
            else
            {
                return;
            }
        }

        if (xMovement != 0)
        {
            canChooseHorizontal = false;
            NavigateThroughMenuItems(xMovement);
            PlayMenuNavigationClick();
        }
    }

    protected virtual void ChooseInput()
    {
        if (CarInputController.chooseButtonWasPresed())
        {
            ChooseMenuItem();
        }
    }

    /// <summary>
    /// Passes -1 so ChooseMenuItem fires goBackEvent instead of an item event.
    /// </summary>
    protected virtual void BackInput()
    {
        if (CarInputController.cancelButtonWasPresed())
        {
            ChooseMenuItem(-1);
        }
    }

    protected virtual void VerticalInput()
    {
        // Same edge trigger as HorizontalInput but without negation, so a negative reading steps
        // to the next index.
        float yMovement = CarInputController.getLeftStickVerticalAxis();

        if (!canChooseVertical)
        {
            if (yMovement == 0)

            {
                canChooseVertical = true;
            }
            else
            {
                return;
            }
        }

        if (yMovement != 0)
        {
            canChooseVertical = false;
            NavigateThroughMenuItems(yMovement);
            PlayMenuNavigationClick();
        }
    }

    protected virtual void NavigateThroughMenuItems(float direction)
    {
        // A negative direction means next and a positive one means previous, with wrap-around:
        // with four items, next from 3 gives 0 and previous from 0 gives 3.
        if (direction < .0f)
        {
            if (currentMenuItemNavigationIndex == menuItemsArray.Length - 1)
            {
                currentMenuItemNavigationIndex = 0;
            }
            else
            {
                currentMenuItemNavigationIndex += 1;
            }

        }
        else
        {
            if (currentMenuItemNavigationIndex == 0)
                currentMenuItemNavigationIndex = menuItemsArray.Length - 1;
            else
            {
                currentMenuItemNavigationIndex -= 1;
            }

        }

        activateItem(currentMenuItemNavigationIndex);
    }


    protected virtual void ChooseMenuItem(int back = 0)
    {
        // -1 selects the back event, and any other value fires the choose event at the current
        // index; the selection click plays either way.
        if (back == -1)
        {
            goBackEvent.Invoke();
        }
        else
        {

            menuItemChooseEvents[currentMenuItemNavigationIndex].Invoke();

        }

        PlayMenuSelectionClick();
    }

    public virtual void chooseItem(Transform buttonObject)
    {

    }

    public virtual void ResetOnBack()
    {

    }

    /// <summary>
    /// Empty hooks for network and room events; subclasses override the ones they need, as MainMenu
    /// does with onConnectedToMasterServer.
    /// </summary>
    public virtual void onConnectedToMasterServer()
    {
        
    }

    public virtual void onDisconnectedFromMasterServer()
    {

    }

    public virtual void onJoinedtoLobby()
    {
         
    }

    public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
    {

    }

    public virtual void OnCreatedRoom()
    {

    }

    public virtual void onJoinedRoom()
    {
        
    }

    public virtual void onJoinOrCreateRoomFailed()
    {

    }
}
