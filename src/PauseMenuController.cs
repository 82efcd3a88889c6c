/*
 * Maps an integer pause request onto the pause menu: 1 opens it, and any other value closes it.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour
{
	[SerializeField]
	private PauseMenu pauseMenu;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void PauseGame(int pause)
	{
		this.pauseMenu.CustomMenuInOutCall(pause == 1);
	}
}
