/*
 * Eases this object towards the camera position most recently sent by any menu in
 * menuScreensArray, whose events it subscribes to in Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainMenuCameraManager : MonoBehaviour
{

	[SerializeField]
	float cameraMoveSpeed;


	Vector3 cameraPosition = Vector3.zero;
	public Vector3 CameraPosition { get => cameraPosition; set => cameraPosition = value; }
	[SerializeField]
	MenuBase[] menuScreensArray;
	// Start is called before the first frame update
	void Start()
	{
		setupMenuScreens();
	}

	void setupMenuScreens()
	{
		for (int i = 0; i < menuScreensArray.Length; i++)
		{
			menuScreensArray[i].CameraPositionChangeEvent.AddListener(cameraPositionChanged);
		}
	}

	void cameraPositionChanged(Vector3 cameraPosition)
	{
		this.cameraPosition = cameraPosition;
	}

	// Update is called once per frame
	void Update()
	{
		moveCamera();
	}

	void moveCamera()
	{
		// Zero means no target yet; each frame covers deltaTime*cameraMoveSpeed of the remaining
		// gap, e.g. 5% at speed 3 and 60 fps.
		if (cameraPosition != Vector3.zero)
		{
			transform.position = Vector3.Lerp(transform.position, cameraPosition, Time.deltaTime * cameraMoveSpeed);
		}
	}
}
