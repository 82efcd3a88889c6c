/*
 * Keeps one tab open at a time. On Start it opens tab 0, and each frame the left and right bumpers
 * move the index by one, clamped at both ends. Every switch first turns all tabs off, then turns
 * on the chosen tab's button, content and MenuBase, and plays a click.
 */
using UnityEngine;

// menu controller that switched between tab items
public class TabSwitcher : MonoBehaviour {
    // serialized references
    [SerializeField]
    private Transform[] TabButtons;
    [SerializeField]
    private Transform[] tabContents;

    // private variables
    private int currentTabCounter = 0;
    // audio source
    [SerializeField]
    private AudioSource audioSource;

    void Start() {
        switchTabs(currentTabCounter);
    }

    void Update() {
        switchInput();
    }

    // switch through tabs logic
    private void switchTabs(int activaTabIndex) {

        //turn off all tabs
        for (int i = 0; i < TabButtons.Length; i++) {
            // TabButtons and tabContents are paired by index, so tabContents needs at least as
            // many entries as TabButtons.
            Transform tabButton = TabButtons[i];
            Transform tabContent = tabContents[i];
            MenuBase tabMenu = tabContent.GetComponent<MenuBase>();
            tabButton.GetComponent<TabButton>().activateTab(false);
            tabContent.gameObject.SetActive(false);
            // A tab's content does not have to carry a MenuBase.
            if (tabMenu != null) {
                tabMenu.SetMenuActivated(false);
            }
        }

        // activate desired tab
        Transform activeTabButton = TabButtons[activaTabIndex];
        Transform activeTabContent = tabContents[activaTabIndex];
        MenuBase activeTabMenu = activeTabContent.GetComponent<MenuBase>();
        activeTabButton.GetComponent<TabButton>().activateTab(true);
        activeTabContent.gameObject.SetActive(true);
        if (activeTabMenu != null) {
            activeTabMenu.SetMenuActivated(true);
        }

        audioSource.Play();
    }

    // switch inputs
    private void switchInput() {
        bool leftBumperWasPressed = CarInputController.leftBumperWasPressed();
        bool rightBumperWasPressed = CarInputController.rightBumperWasPressed();

        // switch left
        if (leftBumperWasPressed) {
            // On the first tab the index stays 0, but switchTabs still runs, so the click plays
            // again with no visible change.
            currentTabCounter = (currentTabCounter == 0) ? 0 : currentTabCounter - 1;
            switchTabs(currentTabCounter);
        }

        // switch right
        if (rightBumperWasPressed) {
            // If both bumpers fire in one frame, the index steps left then right. It ends on the
            // starting tab, except on the first tab, where it ends one to the right.
            currentTabCounter = (currentTabCounter == TabButtons.Length - 1) ? TabButtons.Length - 1 : currentTabCounter + 1;
            switchTabs(currentTabCounter);
        }
    }
}
