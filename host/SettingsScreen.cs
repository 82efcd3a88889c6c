// The garage's settings screen: three tabs switched by the bumpers (general, graphics, controls); the general
// tab's wheel row opens the wheel settings.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class SettingsScreen
    {
        static Material smokeMaterial;

        /// <summary>
        /// The particle material the cars' tyre smoke shares (an asset: one for the whole run).
        /// </summary>
        public static Material SmokeMaterial
        {
            get
            {
                if (smokeMaterial == null)
                {
                    smokeMaterial = new Material(Shader.Find("Particles/Alpha Blended"));
                    smokeMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 1f));
                }
                return smokeMaterial;
            }
        }

        /// <summary>
        /// The screen holds the tab bar and one content object per tab; tab 0 starts shown. The
        /// result is the main menu's choose event that opens the screen.
        /// </summary>
        public static UnityEvent Build(GameObject canvas, MainMenu mainMenu)
        {
            GameObject screen = Child(canvas, "Settings");
            screen.SetActive(false);
            MenuBase[] menus = { General(screen), Graphics(screen), ControlsScreen.Controls(screen) };
            MenuBase wheel = ControlsScreen.Wheel(screen);
            UnityEvent back = Event(() =>
            {
                screen.SetActive(false);
                mainMenu.gameObject.SetActive(true);
            });
            GameObject tabs = Child(screen, "Tabs");
            Transform[] buttons = new Transform[menus.Length];
            Transform[] contents = new Transform[menus.Length];
            for (int i = 0; i < menus.Length; i++)
            {
                GameObject tab = Child(tabs, menus[i].name);
                GameObject highlight = Child(tab, "Highlight");
                Child(highlight, "Label").AddComponent<Text>().text = menus[i].name.ToUpper();
                Set(tab.AddComponent<TabButton>(), "tabImage", highlight.AddComponent<Image>());
                menus[i].goBackEvent = back;
                menus[i].gameObject.SetActive(i == 0);
                buttons[i] = tab.transform;
                contents[i] = menus[i].transform;
            }
            TabSwitcher switcher = screen.AddComponent<TabSwitcher>();
            Set(switcher, "TabButtons", buttons);
            Set(switcher, "tabContents", contents);
            Set(switcher, "audioSource", screen.AddComponent<AudioSource>());
            wheel.gameObject.SetActive(false);
            menus[0].menuItemChooseEvents[7] = Event(() => ShowWheel(menus[0], wheel, switcher, true));
            wheel.goBackEvent = Event(() => ShowWheel(menus[0], wheel, switcher, false));
            ControlsScreen.Hints(canvas);
            return Event(() =>
            {
                mainMenu.gameObject.SetActive(false);
                screen.SetActive(true);
            });
        }

        /// <summary>
        /// The wheel settings take the general tab's place; the tabs do not switch while they show.
        /// </summary>
        static void ShowWheel(MenuBase general, MenuBase wheel, TabSwitcher switcher, bool show)
        {
            general.gameObject.SetActive(!show);
            wheel.gameObject.SetActive(show);
            switcher.enabled = !show;
        }

        /// <summary>
        /// Rows 0 sfx, 1 music, 2 quality, 3 gearbox, 4 language, 5 region, 6 smoke opacity, 7 wheel;
        /// each row's button holds its value label.
        /// </summary>
        static MenuBase General(GameObject screen)
        {
            GameObject general = Child(screen, "General");
            SettingsMenu menu = AddMenu<SettingsMenu>(general, "Sfx", "Music", "Quality", "Gearbox", "Language", "Region", "SmokeOpacity", "Wheel");
            UnityEvent[] events = new UnityEvent[8];
            for (int i = 0; i < events.Length; i++)
            {
                Transform button = general.transform.GetChild(i).GetChild(0);
                Child(button.gameObject, "Value").AddComponent<Text>();
                events[i] = new UnityEvent();
            }
            menu.menuItemChooseEvents = events;
            string[] buttons = { "qualityButton", "gearsbutton", "languageButton", "regionButton" };
            for (int i = 0; i < buttons.Length; i++)
            {
                Set(menu, buttons[i], general.transform.GetChild(2 + i).GetChild(0).GetComponent<Button>());
            }
            Set(menu, "sfxSlider", RowSlider(general.transform.GetChild(0), 100));
            Set(menu, "musicSlider", RowSlider(general.transform.GetChild(1), 100));
            Set(menu, "smokeOpacitySlider", RowSlider(general.transform.GetChild(6), 100));
            Set(menu, "smokeMaterial", SmokeMaterial);
            Set(menu, "ChooseContainer", Child(general, "ChooseHint"));
            Set(menu, "wheelNameText", Child(general, "WheelName").AddComponent<Text>());
            general.AddComponent<SoundEnabler>();
            return menu;
        }

        /// <summary>
        /// Rows resolution, antialiasing, ambient occlusion, motion blur, shadows; child 1 → child 0
        /// of each row shows its value.
        /// </summary>
        static MenuBase Graphics(GameObject screen)
        {
            GameObject graphics = Child(screen, "Graphics");
            GraphicsSettingsMenu menu = AddMenu<GraphicsSettingsMenu>(graphics, "Resolution", "Antialiasing", "AmbientOcclusion", "MotionBlur", "Shadows");
            for (int i = 0; i < 5; i++)
            {
                Child(graphics.transform.GetChild(i).GetChild(1).gameObject, "Value").AddComponent<Text>();
            }
            return menu;
        }

        public static Slider RowSlider(Transform row, float maxValue)
        {
            Slider slider = Child(row.gameObject, "Slider").AddComponent<Slider>();
            slider.maxValue = maxValue;
            return slider;
        }
    }
}
