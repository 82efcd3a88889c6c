/*
 * Runs the title menu. Start trims the item list outside the demo and applies saved quality,
 * frame-rate and gear settings. When Steam is initialised, it also shows the player's avatar and
 * name and validates the player's own auth ticket. The first choose press plays the blurOut
 * animation, and only after activateMenu does Update read vertical navigation and pick items. Item
 * 1's two child buttons are enabled or greyed out by the Steam, ownership and master-server
 * checks, and noOnline makes navigation skip that item. Choosing the last item quits.
 */
using UnityEngine;
using TMPro;
using Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using Photon.Pun;
using Photon.Realtime;
using Steamworks;
using UnityEngine.Events;

public class MainMenu : MenuBase
{

	/// <summary>
	/// When true, a missing Steam session still enables item 1 and marks the game as owned, and
	/// Update skips its licence poll.
	/// </summary>
	private bool ignoreIwnership = true;

	float menuItemDeltaY = 70f;

	[SerializeField]
	GameObject initialBlurScreen;
	/// <summary>
	/// Set by the first choose press so that further presses before activateMenu do nothing.
	/// </summary>
	bool gameStarted = false;
	[SerializeField]
	UnityEngine.UI.Image profileUIImage;
	[SerializeField]
	UnityEngine.UI.Text profileNameLabel;

	/// <summary>
	/// Invoked once from Start when GameUtils.runDynoStandInMenu is set; clearing the flag keeps a
	/// later menu load from repeating it.
	/// </summary>
	public UnityEvent dynoStandMenuAction;

    public override void Start()
	{
		base.Start();

        GameUtils.raceIsFinished = false;
		CarInputActions.Instance().initListeners();

		if (!GameUtils.isDemo)
		{
			// The copy assumes eight items: index Length-3, which is 5, is hidden and dropped, and
			// items 6 and 7 move into slots 5 and 6.
			Transform[] newMenuItems = menuItemsArray;
			newMenuItems[newMenuItems.Length - 3].gameObject.SetActive(false);
			menuItemsArray = new Transform[menuItemsArray.Length - 1];
			menuItemsArray[0] = newMenuItems[0];
			menuItemsArray[1] = newMenuItems[1];
			menuItemsArray[2] = newMenuItems[2];
			menuItemsArray[3] = newMenuItems[3];
			menuItemsArray[4] = newMenuItems[4];
			menuItemsArray[5] = newMenuItems[6];
			menuItemsArray[6] = newMenuItems[7];

			
			// The two moved items rise by menuItemDeltaY to close the gap, e.g. a y of -300
			// becomes -230.
			menuItemsArray[5].GetComponent<RectTransform>().anchoredPosition = new Vector2(menuItemsArray[5].GetComponent<RectTransform>().anchoredPosition.x, menuItemsArray[5].GetComponent<RectTransform>().anchoredPosition.y + menuItemDeltaY);
			menuItemsArray[6].GetComponent<RectTransform>().anchoredPosition = new Vector2(menuItemsArray[6].GetComponent<RectTransform>().anchoredPosition.x, menuItemsArray[6].GetComponent<RectTransform>().anchoredPosition.y + menuItemDeltaY);
		}

		// menuActivated is forced false because MenuBase.OnEnable set it true before Start ran; it
		// stays false until activateMenu.
		activateItem(0);
		menuActivated = false;

		setQualityLevel();
		// The saved value is an index into GameUtils.fpsValues, not a frame rate.
		int fpsValue = SavesManager.GetInt("current_Fps_Value", 0);
		Application.targetFrameRate = GameUtils.fpsValues[fpsValue];
		GameUtils.isManual = SavesManager.GetInt("gear", 0);


		if (SteamManager.Initialized)
		{

            // Kept in fields so the callback registrations live as long as this component; the
            // handlers only log.
            m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
            m_LicensesUpdated = Callback<LicensesUpdated_t>.Create(OnLicensesUpdated);
            m_ValidateAuthTicketResponse = Callback<ValidateAuthTicketResponse_t>.Create(OnValidateAuthTicketResponse);


            Texture2D steamImage = DKSteamUtils.GetSteamImageAsTexture2D(SteamFriends.GetMediumFriendAvatar(SteamUser.GetSteamID()));
            if (steamImage)
			{
				// The sprite takes a fixed 64x64 rect from the texture origin; the persona name
				// also becomes the player name passed when connecting online.
				profileUIImage.sprite = Sprite.Create(steamImage, new Rect(0, 0, 64, 64), Vector2.zero);
                profileUIImage.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 180);
                profileNameLabel.text = SteamFriends.GetPersonaName();
				DriftKingPlayer.playerName = SteamFriends.GetPersonaName();
			}
			noOnline = false;
			menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled =  true;
			menuItemsArray[1].GetChild(1).GetComponent<UnityEngine.UI.Button>().enabled = true;

			// The ticket is written into a 1024-byte buffer with its real length in m_pcbTicket;
			// only a valid, non-empty ticket is checked against the player's own Steam ID, and the
			// outcome arrives in OnValidateAuthTicketResponse.
			m_Ticket = new byte[1024];
			m_HAuthTicket = SteamUser.GetAuthSessionTicket(m_Ticket, 1024, out m_pcbTicket);
            print("SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket) - " + m_HAuthTicket + " -- " + m_pcbTicket);

            if (m_HAuthTicket != HAuthTicket.Invalid && m_pcbTicket != 0)
            {
                EBeginAuthSessionResult SteamSID = SteamUser.BeginAuthSession(m_Ticket, (int)m_pcbTicket, SteamUser.GetSteamID());
                print("SteamUser.BeginAuthSession(m_Ticket, " + m_pcbTicket + ", " + SteamUser.GetSteamID() + ") - " + SteamSID);
            }

            SteamUser.UserHasLicenseForApp(SteamUser.GetSteamID(), SteamUtils.GetAppID());


            DKSteamUtils.unlockAchievement("welcome_to_game");

		}
		else
		{
			if (ignoreIwnership)
            {
				noOnline = false;
				menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled = true;
				menuItemsArray[1].GetChild(1).GetComponent<UnityEngine.UI.Button>().enabled = true;
				userOwnsThegame = true;
			}
			else
            {
				noOnline = true;
				menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled = false;
				menuItemsArray[1].GetChild(1).gameObject.SetActive(false);
				menuItemsArray[1].GetChild(0).GetComponent<Button>().targetGraphic.color = inactiveMenuItemColor;
				menuItemsArray[1].GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().color = inactiveMenuItemColor;
				menuItemsArray[1].GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Image>().color = inactiveMenuItemColor;
				userOwnsThegame = false;
			}
		}

        if (GameUtils.runDynoStandInMenu)
        {
			dynoStandMenuAction.Invoke();
			GameUtils.runDynoStandInMenu = false;
        }

		// Called by name 0.2 seconds later, so renaming updateGraphics would silently stop it from
		// running.
		Invoke("updateGraphics", .2f);
	}

    void updateGraphics()
    {
		PostProcessLayer mainCamLayer = FindObjectOfType<PostProcessLayer>();
		PostProcessVolume ppVeolume = FindObjectOfType<PostProcessVolume>();
		var mainLight = GameObject.Find("Directional Light");
		var ppV = GameObject.Find("Global Volume");

		// Saved ints are cast straight to enums: the default 3 is temporal antialiasing, and the
		// shadows default 2 below is soft shadows.
		PostProcessLayer.Antialiasing antialiasing = (PostProcessLayer.Antialiasing)SavesManager.GetInt("current_antialiasing", 3);
		mainCamLayer.antialiasingMode = antialiasing;

		AmbientOcclusion ao;
		// TryGetSettings leaves the value null when the profile lacks that effect, so the null
		// checks skip it; a saved 0 turns an effect off and anything else turns it on.
		ppVeolume.profile.TryGetSettings(out ao);
		{
			if (ao != null)
			{
				ao.active = SavesManager.GetInt("current_ambient_occlusion", 1) == 0 ? false : true;
			}
		}


		MotionBlur mb;
		ppVeolume.profile.TryGetSettings(out mb);

		if (mb != null)
        {
			mb.active = SavesManager.GetInt("current_motion_blur", 1) == 0 ? false : true;
		}
     

		if (mainLight != null)
		{
			mainLight.GetComponent<Light>().shadows = (LightShadows)SavesManager.GetInt("current_shadowsQuality", 2);
		}
	}

	void OnLicensesUpdated(LicensesUpdated_t pCallback)
    {
		Debug.Log("[" + 125 + " - LicensesUpdated]");
	}

	private Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;
    private Callback<LicensesUpdated_t> m_LicensesUpdated;

    protected Callback<ValidateAuthTicketResponse_t> m_ValidateAuthTicketResponse;
    void OnValidateAuthTicketResponse(ValidateAuthTicketResponse_t pCallback)
    {
        Debug.Log("[" + 143 + " - ValidateAuthTicketResponse] - " + pCallback.m_SteamID + " -- " + pCallback.m_eAuthSessionResponse + " -- " + pCallback.m_OwnerSteamID);
    }

    void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback)
    {
        Debug.Log("[" + 163 + " - GetAuthSessionTicketResponse] - " + pCallback.m_hAuthTicket + " -- " + pCallback.m_eResult);
    }

	/// <summary>
	/// Maps the saved choice 0, 1 or 2 to quality level 1, 2 or 5, so the default 2 gives level 5;
	/// true applies expensive changes at once.
	/// </summary>
	private void setQualityLevel()
    {
		int qualitySettings = SavesManager.GetInt("quality", 2);
		int qualityToSet = -1;
        switch (qualitySettings)
        {
            case 0:
				qualityToSet = 1;
                break;
            case 1:
				qualityToSet = 2;
				break;

            case 2:
				qualityToSet = 5;
				break;
            default:
                break;
        }
	
		QualitySettings.SetQualityLevel(qualityToSet, true);
	}

	private void connectToOnline()
	{
		networkManager.connectToMasterServer(this, DriftKingPlayer.playerName);
	}


	/// <summary>
	/// With a live connection, item 1's buttons are enabled; otherwise item 1 is greyed out as in
	/// Start's offline branch, and noOnline makes navigation skip it.
	/// </summary>
	public override void onConnectedToMasterServer()
	{
		if (networkManager.Connected)
		{
			print("Player " + PhotonNetwork.LocalPlayer.NickName + " connected to online services");
			menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled = true;
			menuItemsArray[1].GetChild(1).GetComponent<UnityEngine.UI.Button>().enabled = true;
			online = true;
		}
		else
		{
			noOnline = true;
			menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled = false;
			menuItemsArray[1].GetChild(1).gameObject.SetActive(false);
			menuItemsArray[1].GetChild(0).GetComponent<Button>().targetGraphic.color = inactiveMenuItemColor;
			menuItemsArray[1].GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().color = inactiveMenuItemColor;
			menuItemsArray[1].GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Image>().color = inactiveMenuItemColor;
			userOwnsThegame = false;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

	}

	bool online = false;
	[SerializeField]
	Color offLineColor;

	Transform[] mainMenuItems;

	[SerializeField]
	DkNetworkManager networkManager;

	[SerializeField]
	bool noOnline;

	byte[] m_Ticket;
	uint m_pcbTicket;
	HAuthTicket m_HAuthTicket;

	void Update()
    {
        // While the game is unowned and ownership is enforced, the licence is polled every frame;
        // once it is granted, item 1 is enabled and no longer skipped.
        if (!userOwnsThegame && !ignoreIwnership)
        {
			if (SteamUser.UserHasLicenseForApp(SteamUser.GetSteamID(), SteamUtils.GetAppID()) == EUserHasLicenseForAppResult.k_EUserHasLicenseResultHasLicense)
            {
				userOwnsThegame = true;
				noOnline = false;
				menuItemsArray[1].GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled = true;
				menuItemsArray[1].GetChild(1).GetComponent<UnityEngine.UI.Button>().enabled = true;
			}
        }
        // Choose input is read even while the menu is inactive, since the press that starts the
        // menu comes then.
        ChooseInput();
		if (!menuActivated)
			return;

		VerticalInput();
	}

	bool userOwnsThegame = false;

	protected override void ChooseInput()
	{
		if (CarInputController.chooseButtonWasPresed())
		{
			if (menuActivated)
			{
				ChooseMenuItem();
			}
			else
			{
				if (gameStarted)
					return;

				gameStarted = true;
				if (menuAnimator != null)
					menuAnimator.SetTrigger("blurOut");
				PlayMenuSelectionClick();
			}
		}
	}

	public void activateMenu()
	{
		menuActivated = true;
	}

	/// <summary>
	/// Unlike the base, this never changes colours. With menuItemActivationByColor false, the
	/// chosen item shows child 1 instead of child 0 and the other items show the reverse; items
	/// with an Image on child 0 are scaled. Each item needs two children.
	/// </summary>
	protected override void activateItem(int index)
	{
		UnityEngine.UI.Image mainImage = null;
		UnityEngine.UI.Image borderImage = null;
		if (menuItemsArray.Length > 0)
		{
			mainImage = menuItemsArray[index].GetChild(0).GetComponent<UnityEngine.UI.Image>();
			borderImage = menuItemsArray[index].GetChild(1).GetComponent<UnityEngine.UI.Image>();
		}


		if (mainImage)
		{
			if (!menuItemActivationByColor)
			{
				mainImage.enabled = false;
				borderImage.enabled = true;
			}
			menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
		}
		for (int i = 0; i < menuItemsArray.Length; i++)
		{
			Transform item = menuItemsArray[i];
			if (i != index)
			{
				UnityEngine.UI.Image menuMainImage = menuItemsArray[i].GetChild(0).GetComponent<UnityEngine.UI.Image>();

				UnityEngine.UI.Image menuSecondaryImage = menuItemsArray[i].GetChild(1).GetComponent<UnityEngine.UI.Image>();
				if (menuMainImage)
				{
					if (!menuItemActivationByColor)
					{
						menuMainImage.enabled = true;
						menuSecondaryImage.enabled = false;
					}
					item.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
				}
			}

		}
	}
	protected override void ChooseMenuItem(int back = 0)
	{
		// The last item quits, which the Editor ignores; any other index goes to the base, which
		// fires the choose event at that index.
		if (currentMenuItemNavigationIndex == menuItemsArray.Length - 1)
		{
			Application.Quit();
			return;
		}

		base.ChooseMenuItem();
	}

	protected override void NavigateThroughMenuItems(float direction)
	{

		// A negative direction means next. With noOnline, index 1 is stepped over: next from 0
		// lands on 2 and previous from 2 lands on 0, while wrapping goes straight between 0 and
		// the last item.
		if (direction < .0f)
		{
			if (currentMenuItemNavigationIndex == menuItemsArray.Length - 1)
			{
				currentMenuItemNavigationIndex = 0;
			}
			else
			{
				currentMenuItemNavigationIndex += 1;
				if (noOnline)
				{
					if (currentMenuItemNavigationIndex == 1)
					{
						currentMenuItemNavigationIndex += 1;
					}

				}
			}

		}
		else
		{
			if (currentMenuItemNavigationIndex == 0)
				currentMenuItemNavigationIndex = menuItemsArray.Length - 1;
			else
			{
				currentMenuItemNavigationIndex -= 1;

				if (noOnline)
				{
					if (currentMenuItemNavigationIndex == 1)
					{
						currentMenuItemNavigationIndex -= 1;
					}

				}
			}

		}

		activateItem(currentMenuItemNavigationIndex);
	}
	/// <summary>
	/// Outside the demo this opens launchDiscord instead; in the demo it opens the store page in
	/// the Steam overlay, or does nothing without Steam.
	/// </summary>
	public void wishlistGame()
	{
		if (!GameUtils.isDemo)
		{
			launchDiscord();
			return;
		}

		if (SteamManager.Initialized)
		{
			SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/APP_ID/Drift_King/");
		}
	}

	public void launchDiscord()
    {
		Application.OpenURL("https://discord.gg/INVITE_CODE");
		
	}

	/// <summary>
	/// Resets the menu and network loading flags and picks track 1 before the asynchronous scene
	/// load.
	/// </summary>
	public void StartRace()
	{
		GameUtils.GoingToMenu = false;
		GameUtils.photonLevelLoading = false;
		GameUtils.currentTrackToLoad = 1;
		SceneManager.LoadSceneAsync("TrackLoader");
	}
}
