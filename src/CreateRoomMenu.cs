/*
 * Builds and submits a Photon room from a small menu. Row 0 is the room name field, row 1 cycles
 * the player limit, row 2 cycles the track, and the last row creates the room. OnEnable resets
 * both counters and the selection, and picks the track list: a fixed subset in demo builds, the
 * full serialized array otherwise. Horizontal input changes only rows 1 and 2, wrapping at both
 * ends and refreshing their labels. Choosing the last row turns the counters into RoomOptions and
 * hands them to the rooms list menu.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class CreateRoomMenu : MenuBase
{
    /// <summary>
    /// Allowed player limits; playersCountCounter indexes into this array, and the chosen value
    /// becomes RoomOptions.MaxPlayers.
    /// </summary>
    int[] playersCountHorizontalMenuItems = new int[] { 2, 3, 4 };
    private int playersCountCounter;

    private int tracksNameCounter;

    [SerializeField]
    private LevelData[] levelDataArray;

    /// <summary>
    /// The list actually navigated and used by createRoom; tracksNameCounter indexes into it, not
    /// into levelDataArray.
    /// </summary>
    private LevelData[] levelDataArrayToNavigate;

    [SerializeField]
    private Text playersCountTextLabel;

    [SerializeField]
    private Text levelNameTextLabel;

    [SerializeField]
    private Image levelThumbImage;


    [SerializeField]
    InputField roomNameInputField;

    [SerializeField]
    RoomsListMenu roomListMenu;

    [SerializeField]
    private GameObject createButton;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (GameUtils.isDemo)
        {
            // The demo list copies seven chosen entries, so levelDataArray must have at least 17
            // elements in demo builds.
            levelDataArrayToNavigate = new LevelData[7];
            levelDataArrayToNavigate[0] = levelDataArray[0];
            levelDataArrayToNavigate[1] = levelDataArray[1];
            levelDataArrayToNavigate[2] = levelDataArray[2];
            levelDataArrayToNavigate[3] = levelDataArray[10];
            levelDataArrayToNavigate[4] = levelDataArray[12];
            levelDataArrayToNavigate[5] = levelDataArray[14];
            levelDataArrayToNavigate[6] = levelDataArray[16];

        }
        else
        {
            levelDataArrayToNavigate = levelDataArray;
        }


        playersCountCounter = 0;
        tracksNameCounter = 0;

        currentMenuItemNavigationIndex = 0;

        playersCountTextLabel.text = "< " + playersCountHorizontalMenuItems[playersCountCounter] + " >";

        LevelData levelData = levelDataArrayToNavigate[tracksNameCounter];

        // The label is "< " + upper-cased localized name + upper-cased suffix + " >", with no
        // space added between name and suffix; the same format is rebuilt whenever the track
        // changes.
        levelNameTextLabel.text = "< "+ GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper() + levelData.translatedWordSuffix.ToUpper() + " >";
        levelThumbImage.sprite = levelData.mainImage;


        activateItem(currentMenuItemNavigationIndex);

    }


    public override void Start()
    {
        base.Start();
        activateItem(0);

    }

    /// <summary>
    /// Besides colour and scale, activating row 0 focuses the room name field so it can be typed
    /// into, and the create button object is shown only while the last row is active.
    /// </summary>
    protected override void activateItem(int index)
    {

        Image itemImage = null;
        if (menuItemsArray.Length != 0)
        {
            itemImage = menuItemsArray[index].GetChild(0).GetComponent<Image>();
        }



        if (itemImage)
        {
            if (itemImage.enabled)//called when changed item
            {
                itemImage.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
                menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);

                if (index == 0)
                {
                    roomNameInputField.ActivateInputField();
                }

                if (index == menuItemsArray.Length - 1)//create button
                {
                    createButton.SetActive(true);
                }
                else
                {
                    createButton.SetActive(false);
                }

            }

        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform child = menuItemsArray[i];
            if (i != index)
            {
                Image otherItemImage = menuItemsArray[i].GetChild(0).GetComponent<Image>();
                if (otherItemImage)
                {
                    if (otherItemImage.enabled)
                    {
                        otherItemImage.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                        child.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                        // Leaving row 0 takes focus off the name field.
                        if (i == 0)
                        {
                            roomNameInputField.DeactivateInputField();
                        }
                    }

                }
            }


        }
    }

    protected override void HorizontalInput()
    {
        float horizontalAxis = CarInputController.getLeftStickHorizontalAxis();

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

            //players
            if (currentMenuItemNavigationIndex == 1)
            {

                // Cycling wraps. With limits {2, 3, 4}, moving right from 4 (counter 2) goes to 2
                // (counter 0), and moving left from 2 goes back to 4.
                if (horizontalAxis > 0)
                {
                    playersCountCounter += 1;
                    if (playersCountCounter == playersCountHorizontalMenuItems.Length)
                    {
                        playersCountCounter = 0;
                    }
                }
                else
                {
                    playersCountCounter -= 1;

                    if (playersCountCounter < 0)
                    {
                        playersCountCounter = playersCountHorizontalMenuItems.Length - 1;
                    }
                }

                playersCountTextLabel.text = "< " + playersCountHorizontalMenuItems[playersCountCounter] + " >";


            }
            //tracks
            if (currentMenuItemNavigationIndex == 2)
            {

                // Same wrap-around for tracks, over the length of the navigated list.
                if (horizontalAxis > 0)
                {
                    tracksNameCounter += 1;
                    if (tracksNameCounter == levelDataArrayToNavigate.Length)
                    {
                        tracksNameCounter = 0;
                    }
                }
                else
                {
                    tracksNameCounter -= 1;

                    if (tracksNameCounter < 0)
                    {
                        tracksNameCounter = levelDataArrayToNavigate.Length - 1;
                    }
                }

                LevelData levelData = levelDataArrayToNavigate[tracksNameCounter];

                levelNameTextLabel.text = "< "+ GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper()+ levelData.translatedWordSuffix.ToUpper() +" >";
                levelThumbImage.sprite = levelData.mainImage;

            }
            PlayMenuNavigationClick();
        }
    }

    protected override void ChooseMenuItem(int back = 0)
    {

        if (back == -1)
        {

            goBackEvent.Invoke();

        }
        else
        {
            // Only the last row does anything on select; the other rows are edited with the stick
            // or the text field.
            if (currentMenuItemNavigationIndex == menuItemsArray.Length - 1)//create button
            {
                createRoom();
            }

        }

        PlayMenuSelectionClick();
    }

    void createRoom()
    {
        RoomOptions roomoptions = new RoomOptions();
        LevelData levelData = levelDataArrayToNavigate[tracksNameCounter];
        string roomName = roomNameInputField.text;
        // Keys listed here are the custom properties Photon sends with the lobby's room list, so
        // the track name and index are visible before joining.
        string[] roomPropsInLobby = { "trackName", "trackIndex" };

        // The limit is cast to byte as RoomOptions.MaxPlayers expects; the values 2 to 4 fit.
        roomoptions.MaxPlayers = (byte)playersCountHorizontalMenuItems[playersCountCounter];

        int levelIndexToUse;
       

            // trackIndex stores a build index, taken from either the demo or the full value of the
            // same LevelData.
            if (GameUtils.isDemo)
            {

                levelIndexToUse = levelData.demoLevelBuildIndex;

            }
            else
            {

                levelIndexToUse = levelData.levelBuildIndex; ;

            }

        

        // trackName is the upper-cased localized name plus suffix, without the "< >" used by the
        // label.
        ExitGames.Client.Photon.Hashtable customeroptions = new ExitGames.Client.Photon.Hashtable() { { "trackName", GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper() + levelData.translatedWordSuffix.ToUpper() }, { "trackIndex", levelIndexToUse } };


        roomoptions.IsOpen = true;
        roomoptions.IsVisible = true;
        roomoptions.CustomRoomPropertiesForLobby = roomPropsInLobby;
        roomoptions.CustomRoomProperties = customeroptions;

        // createRoomAndStartGame receives the raw input text as the room name, which may be empty.
        roomListMenu.createRoomAndStartGame(levelData, roomName, roomoptions);

    }



    /// <summary>
    /// Polls input only while the menu is active.
    /// </summary>
    void Update()
    {
        if (!menuActivated) return;

        VerticalInput();
        HorizontalInput();
        ChooseInput();
        BackInput();

    }



}
