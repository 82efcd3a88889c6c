/*
 * Drives one row of the input-mapping screen: one or two labels, each with a glow animator and a
 * parent Image whose sprite marks it on or off. A capture saves and clears the label and triggers
 * glow_in. A new binding or a cancel then triggers glow_idle, and mappingLoop puts the saved text
 * back on cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelMappingUIComponent : MonoBehaviour {
    // text that you can change to assign wheel button
    [SerializeField]
    private Text mappingText, mappingText_2;
    // animator controller for mapping
    [SerializeField]
    private Animator glowAnimatorController, glowAnimatorController2;
    // flag for checking if it button or axis
    [SerializeField]
    private bool isButton = false;
    [SerializeField]
    private bool isKeyboardOrGamepadButton = false;
    // sprites
    [SerializeField]
    private Sprite onSprite, offSprite;

    // variables for assinging value
    private string oldValue;
    private string oldValue_2;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    // start mapping glow in out
    public void startGlow(int index, bool glowIn) {
        // Index 0 picks the first label; any other value, not only 1, picks the second.
        if (index == 0) {
            if (glowIn) {
                mappingText.transform.parent.GetComponent<Image>().sprite = onSprite;
            }
            else {
                mappingText.transform.parent.GetComponent<Image>().sprite = offSprite;
            }
        }
        else {
            if (glowIn) {
                mappingText_2.transform.parent.GetComponent<Image>().sprite = onSprite;
            }
            else {
                mappingText_2.transform.parent.GetComponent<Image>().sprite = offSprite;
            }
        }
    }
    /// <summary>
    /// Starting saves and clears the chosen label. Stopping only sets the animator to idle and
    /// leaves the text for setKeyBoardValueName or setGamePadValueName to fill.
    /// </summary>
    public void keyboardAndGamePadMappingLoop(int index, bool isStarting) {
        if (isStarting) {
            if (index == 0) {
                glowAnimatorController.SetTrigger("glow_in");
                oldValue = mappingText.text;
                mappingText.text = "";
            }
            else {
                glowAnimatorController2.SetTrigger("glow_in");
                oldValue_2 = mappingText_2.text;
                mappingText_2.text = "";
            }
        }
        else {
            if (index == 0) {
                glowAnimatorController.SetTrigger("glow_idle");
            }
            else {
                glowAnimatorController2.SetTrigger("glow_idle");
            }
        }
    }
    // stop mapping
    public void mappingLoop(bool isStarting) {
        // Works on the first label only. A cancel must follow a start, since cancelling writes
        // back oldValue, which is null if no start has happened.
        if (isStarting) {
            // set glow
            glowAnimatorController.SetTrigger("glow_in");

            // reset value
            oldValue = mappingText.text;
            mappingText.text = "";
        }
        else {
            // cancel glow
            glowAnimatorController.SetTrigger("glow_idle");
            // reset value
            mappingText.text = oldValue;
        }
    }

    public void setKeyBoardValueName(string newValue) {
        mappingText.text = newValue;
    }

    public void setGamePadValueName(string newValue) {
        mappingText_2.text = newValue;
    }

    /// <summary>
    /// Wheel rows get a prefix: with isButton false, "3" becomes "Wheel_axis_ 3". Keyboard or
    /// gamepad rows show the string as given. The glow then ends because a binding has arrived.
    /// </summary>
    public void assingNewButton(string buttonStr) {
        if (!isKeyboardOrGamepadButton) {
            // This button prefix is overwritten right away when the row is an axis.
            mappingText.text = "Wheel_button_ " + buttonStr;
            if (!isButton) {
                mappingText.text = "Wheel_axis_ " + buttonStr;
            }
        }
        else {
            mappingText.text = buttonStr;
        }

        glowAnimatorController.SetTrigger("glow_idle");
    }

    /// <summary>
    /// Formats the label the same way as assingNewButton but leaves the animator alone, for showing
    /// stored bindings.
    /// </summary>
    public void setButtonMappingText(string buttonStr) {
        if (!isKeyboardOrGamepadButton) {
            mappingText.text = "Wheel_button_ " + buttonStr;
            if (!isButton) {
                mappingText.text = "Wheel_axis_ " + buttonStr;
            }
        }
        else {
            mappingText.text = buttonStr;
        }
    }
}
