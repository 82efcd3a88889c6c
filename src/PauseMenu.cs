/*
 * Slides a pause menu's title, item list and choose-button group between their scene positions and
 * serialized shown positions, and highlights one menu item at a time. Start records the resting
 * positions and hides the online item when the player is already in a Photon room.
 * CustomMenuInOutCall then sets the targets, speed and input flag, and Update eases all three
 * groups toward those targets every frame. Vertical navigation wraps around the list and steps
 * over index 1 while that item is hidden.
 */
using UnityEngine;

public class PauseMenu : MenuBase
{
	/// <summary>
	/// Captured in Start from the scene layout; these three are the targets while the menu is
	/// closed.
	/// </summary>
	private Vector2 titleStartPosition;

	private Vector2 itemsStartPosition;

	private Vector2 chooseButtonsStartPosition;

	[SerializeField]
	private Vector2 titleLastPosition;

	[SerializeField]
	private Vector2 itemsLastPosition;

	[SerializeField]
	private Vector2 chooseButtonsLastPosition;

	/// <summary>
	/// Targets that MenuPositioning moves toward; CustomMenuInOutCall switches them between the
	/// start and last positions.
	/// </summary>
	private Vector2 currentTitlePosition;

	private Vector2 currentItemsPosition;

	private Vector2 currentChooseButtonsPosition;

	[SerializeField]
	private Transform titleObject;

	[SerializeField]
	private Transform itemsObject;

	[SerializeField]
	private Transform chooseButtonsObject;

	private bool manualMenuInFlag;

	private bool manualMenuOutFlag;

	[SerializeField]
	private float menuAnimSpeed;

	[SerializeField]
	private float menuOutSpeed;

	/// <summary>
	/// Stays 0 until the first CustomMenuInOutCall, so MoveTowards leaves every group where it is
	/// before then.
	/// </summary>
	private float currentMenuAnimSpeed;

	/// <summary>
	/// Set when Start finds the player connected and in a room; navigation then steps over item 1.
	/// </summary>
	private bool noOnline;

	public override void Start()
	{
		base.Start();
		if (Photon.Pun.PhotonNetwork.IsConnected && Photon.Pun.PhotonNetwork.InRoom)
		{
			// Hides only the visuals of item 1; its Transform stays in the array, which is why
			// navigation has to step around it.
			this.menuItemsArray[1].GetChild(0).gameObject.SetActive(false);
			this.noOnline = true;
		}
		this.activateItem(0);
		this.currentTitlePosition = (this.titleStartPosition = this.titleObject.GetComponent<RectTransform>().anchoredPosition);
		this.currentItemsPosition = (this.itemsStartPosition = this.itemsObject.GetComponent<RectTransform>().anchoredPosition);
		this.currentChooseButtonsPosition = (this.chooseButtonsStartPosition = this.chooseButtonsObject.GetComponent<RectTransform>().anchoredPosition);
	}

	/// <summary>
	/// Each item's child 0 holds the inactive image at its child 0 and the active image at its
	/// child 1. Unless activation is by colour, the chosen item shows its active image and the rest
	/// show their inactive one; scales are set either way. Items without an inactive image are left
	/// alone, and an empty array changes nothing.
	/// </summary>
	protected override void activateItem(int index)
	{
		UnityEngine.UI.Image inactiveImage = null;
		UnityEngine.UI.Image activeImage = null;
		if (this.menuItemsArray.Length != 0)
		{
			inactiveImage = this.menuItemsArray[index].GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>();
			activeImage = this.menuItemsArray[index].GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Image>();
		}
		if (inactiveImage)
		{
			if (!this.menuItemActivationByColor)
			{
				inactiveImage.enabled = false;
				activeImage.enabled = true;
			}
			this.menuItemsArray[index].localScale = new Vector2(this.activeMenuItemScale, this.activeMenuItemScale);
		}
		for (int i = 0; i < this.menuItemsArray.Length; i++)
		{
			Transform item = this.menuItemsArray[i];
			if (i != index)
			{
				UnityEngine.UI.Image itemInactiveImage = this.menuItemsArray[i].GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>();
				UnityEngine.UI.Image itemActiveImage = this.menuItemsArray[i].GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Image>();
				if (itemInactiveImage)
				{
					if (!this.menuItemActivationByColor)
					{
						itemInactiveImage.enabled = true;
						itemActiveImage.enabled = false;
					}
					item.localScale = new Vector2(this.inActiveMenuItemScale, this.inActiveMenuItemScale);
				}
			}
		}
	}

	/// <summary>
	/// A negative direction moves to the next index and wraps from last to 0; a positive one moves
	/// back and wraps from 0 to last. With noOnline set, going forward from 0 gives 2 and going
	/// back from 2 gives 0.
	/// </summary>
	protected override void NavigateThroughMenuItems(float direction)
	{
		if (direction < 0f)
		{
			if (this.currentMenuItemNavigationIndex == this.menuItemsArray.Length - 1)
			{
				this.currentMenuItemNavigationIndex = 0;
			}
			else
			{
				this.currentMenuItemNavigationIndex++;
				if (this.noOnline && this.currentMenuItemNavigationIndex == 1)
				{
					this.currentMenuItemNavigationIndex++;
				}
			}
		}
		else if (this.currentMenuItemNavigationIndex == 0)
		{
			this.currentMenuItemNavigationIndex = this.menuItemsArray.Length - 1;
		}
		else
		{
			this.currentMenuItemNavigationIndex--;
			if (this.noOnline && this.currentMenuItemNavigationIndex == 1)
			{
				this.currentMenuItemNavigationIndex--;
			}
		}
		this.activateItem(this.currentMenuItemNavigationIndex);
	}

	/// <summary>
	/// Input stays off after every enable until CustomMenuInOutCall(true) turns it on.
	/// </summary>
	protected override void OnEnable()
	{
		this.menuActivated = false;
	}

	private void Update()
	{
		// Runs before the activation check, so the slide out still finishes after the menu has
		// been closed.
		this.MenuPositioning();
		if (!this.menuActivated)
		{
			return;
		}
		this.VerticalInput();
		this.ChooseInput();
	}

	public void CustomMenuInOutCall(bool menuIn)
	{
		this.menuActivated = menuIn;
		this.transform.GetChild(0).GetChild(0).gameObject.SetActive(menuIn);
		this.currentTitlePosition = (menuIn ? this.titleLastPosition : this.titleStartPosition);
		this.currentItemsPosition = (menuIn ? this.itemsLastPosition : this.itemsStartPosition);
		this.currentChooseButtonsPosition = (menuIn ? this.chooseButtonsLastPosition : this.chooseButtonsStartPosition);
		// Closing can use a different speed from opening; both are distances moved per frame.
		this.currentMenuAnimSpeed = (menuIn ? this.menuAnimSpeed : this.menuOutSpeed);
		this.activateItem(0);
		this.currentMenuItemNavigationIndex = 0;
	}

	private void MenuPositioning()
	{
		this.titleObject.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(this.titleObject.transform.GetComponent<RectTransform>().anchoredPosition, this.currentTitlePosition, this.currentMenuAnimSpeed);
		this.itemsObject.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(this.itemsObject.transform.GetComponent<RectTransform>().anchoredPosition, this.currentItemsPosition, this.currentMenuAnimSpeed);
		this.chooseButtonsObject.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(this.chooseButtonsObject.transform.GetComponent<RectTransform>().anchoredPosition, this.currentChooseButtonsPosition, this.currentMenuAnimSpeed);
	}
}
