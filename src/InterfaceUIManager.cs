/*
 * Shows either the keyboard or the gamepad prompt object, depending on which input source was used
 * last, and keeps CarInputController's static input flags in step with that choice. On enable it
 * copies the current flag into the two objects. After that, every frame checks for keyboard input
 * first and then for gamepad buttons or axes, and switches both the objects and the flags.
 */
using UnityEngine;

public class InterfaceUIManager : MonoBehaviour
{
    [SerializeField] private GameObject keyboardUIObject;
    [SerializeField] private GameObject gamepadUIObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Only keyboardIsEnabled is read here, so any state where it is false, including one where the
    /// wheel flag is set, shows the gamepad object.
    /// </summary>
    private void OnEnable()
    {
        if (CarInputController.keyboardIsEnabled)
        {
            keyboardUIObject.SetActive(true);
            gamepadUIObject.SetActive(false);

        }
        else
        {
            keyboardUIObject.SetActive(false);
            gamepadUIObject.SetActive(true);
        }
    }

    private void checkInputSource()
    {
        // The keyboard wins if keys and gamepad input arrive in the same frame. With no input at
        // all, neither branch runs, and the objects and flags stay as they are.
        if (CarInputController.AnyKeyPressedOnKeyBoard())
        {
            keyboardUIObject.SetActive(true);
            gamepadUIObject.SetActive(false);
            CarInputController.keyboardIsEnabled = true;
            CarInputController.gamePadIsEnabled = false;
            CarInputController.wheelIsEnabled = false;
        }
        else
            if (CarInputController.anyGamePadInputWasPressed() || CarInputController.anyGamepadAxisWasMoved())
        {
            keyboardUIObject.SetActive(false);
            gamepadUIObject.SetActive(true);
            CarInputController.keyboardIsEnabled = false;
            CarInputController.gamePadIsEnabled = true;
            CarInputController.wheelIsEnabled = false;
        }
    }

    private void Update()
    {
        checkInputSource();
    }


}
