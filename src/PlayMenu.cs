/*
 * Drives a play menu navigated with the left stick, where choosing item 1 marks the race as
 * practice and a training button loads the training level through the TrackLoader scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayMenu : MenuBase
{
	[SerializeField]
	private LevelData trainingLevelData;

	[SerializeField]
	private GameObject chooseButton;

	public override void Start()
	{
		base.Start();
		this.activateItem(0);
	}

	public void startTraining()
	{
		// Resets the global menu and Photon-loading flags and stores the training level before the
		// scene switch; demo builds use the level's demo build index.
		GameUtils.GoingToMenu = false;
		GameUtils.photonLevelLoading = false;
		GameUtils.currentLevelData = this.trainingLevelData;
		GameUtils.currentTrackToLoad = (GameUtils.isDemo ? this.trainingLevelData.demoLevelBuildIndex : this.trainingLevelData.levelBuildIndex);
		SceneManager.LoadSceneAsync("TrackLoader");
	}

	private void Update()
	{
		if (!this.menuActivated)
		{
			return;
		}
		this.BackInput();
		this.ChooseInput();
		this.HorizontalInput();
	}

	protected override void HorizontalInput()
	{
		float leftStickHorizontalAxis = CarInputController.getLeftStickHorizontalAxis();
		// Edge-triggered: after a move the stick must return to exactly 0 before another move
		// counts, so holding it steps only once.
		if (!this.canChooseHorizontal)
		{
			if (leftStickHorizontalAxis != 0f)
			{
				return;
			}
			this.canChooseHorizontal = true;
		}
		if (leftStickHorizontalAxis != 0f)
		{
			this.canChooseHorizontal = false;
			this.NavigateThroughMenuItems(-leftStickHorizontalAxis);
			this.PlayMenuNavigationClick();
		}
	}

	/// <summary>
	/// The chosen item gets the active colour and scale and shows its last child; all others get
	/// the inactive colour and scale and hide theirs. The choose button is hidden while either of
	/// the last two items is chosen.
	/// </summary>
	protected override void activateItem(int index)
	{
		UnityEngine.UI.Button button = null;
		if (this.menuItemsArray.Length != 0)
		{
			button = this.menuItemsArray[index].GetChild(0).GetComponent<UnityEngine.UI.Button>();
		}
		if (button)
		{
			button.targetGraphic.color = new Color(this.activeMenuItemColor.r, this.activeMenuItemColor.g, this.activeMenuItemColor.b, this.activeMenuItemColor.a);
			this.menuItemsArray[index].localScale = new Vector2(this.activeMenuItemScale, this.activeMenuItemScale);
			this.menuItemsArray[index].GetChild(this.menuItemsArray[index].childCount - 1).gameObject.SetActive(true);
			if (index == this.menuItemsArray.Length - 1 || index == this.menuItemsArray.Length - 2)
			{
				this.chooseButton.SetActive(false);
			}
			else
			{
				this.chooseButton.SetActive(true);
			}
		}
		for (int i = 0; i < this.menuItemsArray.Length; i++)
		{
			Transform item = this.menuItemsArray[i];
			if (i != index)
			{
				UnityEngine.UI.Button itemButton = this.menuItemsArray[i].GetChild(0).GetComponent<UnityEngine.UI.Button>();
				this.menuItemsArray[i].GetChild(this.menuItemsArray[i].childCount - 1).gameObject.SetActive(false);
				if (itemButton)
				{
					itemButton.targetGraphic.color = new Color(this.inactiveMenuItemColor.r, this.inactiveMenuItemColor.g, this.inactiveMenuItemColor.b, this.inactiveMenuItemColor.a);
					item.localScale = new Vector2(this.inActiveMenuItemScale, this.inActiveMenuItemScale);
				}
			}
		}
	}

	protected override void ChooseMenuItem(int back = 0)
	{
		if (this.currentMenuItemNavigationIndex == 1)
		{
			GameUtils.PracticeRace = true;
		}
		// A back (-1) always clears the flag. For items other than 1 the flag keeps its earlier
		// value, and any back value other than -1 reaches the base as 0.
		GameUtils.PracticeRace = (back != -1 && GameUtils.PracticeRace);
		if (back == -1)
		{
			base.ChooseMenuItem(back);
			return;
		}
		base.ChooseMenuItem(0);
	}
}
