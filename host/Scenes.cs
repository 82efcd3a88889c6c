// The scenes the code loads, built as the editor's scene files would hold them (no art: blank placeholders).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string FirstScene = "TrackLoader";

        /// <summary>
        /// Registers a builder for every scene the code loads, by name and by build index.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("TrackLoader", -1, BuildTrackLoader);
            Engine.RegisterScene("Garage", 0, BuildGarage);
            Cars.Register();
            RaceScene.Register();
        }

        static void BuildTrackLoader()
        {
            GameObject canvas = Root("Canvas");
            GameObject carImages = Child(canvas, "CarImages");
            for (int i = 0; i < 3; i++)
            {
                GameObject carImage = Child(carImages, "CarImage" + i);
                carImage.AddComponent<Image>().sprite = BlankSprite();
                carImage.SetActive(false);
            }

            SceneLoader loader = canvas.AddComponent<SceneLoader>();
            Set(loader, "carImagesParent", carImages.transform);
            Set(loader, "currentTrackThumbImageView", Child(canvas, "TrackThumb").AddComponent<Image>());
            Set(loader, "currentTrackMapImageView", Child(canvas, "TrackMap").AddComponent<Image>());
            Set(loader, "currentTrackName", Child(canvas, "TrackName").AddComponent<Text>());
            canvas.SetActive(true);
        }

        /// <summary>
        /// The garage: camera with its effects, light, music, money label, network manager and the
        /// main menu whose eight items open the other screens.
        /// </summary>
        static void BuildGarage()
        {
            GameObject world = Root("Garage");
            GameObject camera = Child(world, "Main Camera");
            camera.AddComponent<PostProcessLayer>();
            PostProcessVolume volume = Child(world, "Global Volume").AddComponent<PostProcessVolume>();
            volume.profile.AddSettings<AmbientOcclusion>();
            volume.profile.AddSettings<MotionBlur>();
            Child(world, "Directional Light").AddComponent<Light>();
            GameObject music = Child(world, "Music");
            music.AddComponent<AudioSource>();
            Set(music.AddComponent<MainMusicManager>(), "mainMenuMusicThemes", new[] { Clip("theme") });
            Set(music.AddComponent<SoundEnabler>(), "isGameMusic", true);
            DkNetworkManager networkManager = Child(world, "NetworkManager").AddComponent<DkNetworkManager>();

            GameObject canvas = Child(world, "Canvas");
            canvas.AddComponent<RectTransform>();
            Child(canvas, "Money").AddComponent<Text>().gameObject.AddComponent<MenuMoneyValue>();

            GameObject menu = Child(canvas, "MainMenu");
            Animator animator = menu.AddComponent<Animator>();
            MainMenu mainMenu = AddMenu<MainMenu>(menu, "Play", "Online", "Garage", "Settings", "About", "Demo", "Discord", "Quit");
            Set(mainMenu, "menuAnimator", animator);
            Set(mainMenu, "networkManager", networkManager);
            Set(mainMenu, "profileUIImage", Child(menu, "ProfileImage").AddComponent<Image>());
            Set(mainMenu, "profileNameLabel", Child(menu, "ProfileName").AddComponent<Text>());
            Transform online = menu.transform.GetChild(1).GetChild(0);
            Child(online.gameObject, "Label").AddComponent<Text>().text = "ONLINE";
            Child(online.gameObject, "Icon").AddComponent<Image>();
            online.parent.GetChild(1).gameObject.AddComponent<Button>();
            AnimationEvents.After(animator, "blurOut", 1f, mainMenu.activateMenu);

            GameObject demoOnly = Child(canvas, "DemoBanner");
            world.AddComponent<DemoGameObjectEnabler>().objectsToEnable = new[] { demoOnly };
            world.AddComponent<DemoGameObjectDisabler>().objectsToDisable = new[] { Child(canvas, "FullGameBanner") };

            // The choose events follow the seven items left once MainMenu.Start drops the demo item;
            // the last item quits without an event.
            mainMenu.menuItemChooseEvents = new[]
            {
                Open(mainMenu, PlayScreen.Build(canvas, mainMenu)),
                OnlineScreen.Build(canvas, mainMenu, networkManager),
                Open(mainMenu, GarageScreen.Build(canvas, mainMenu)),
                SettingsScreen.Build(canvas, mainMenu),
                Open(mainMenu, AboutScreen(canvas, mainMenu)),
                Event(mainMenu.wishlistGame),
            };
            LeaderboardsScreen.Build(PlayScreen.TrackList);
            mainMenu.dynoStandMenuAction = Open(mainMenu, GarageScreen.Dyno);
            world.SetActive(true);
        }

        static MenuBase AboutScreen(GameObject canvas, MainMenu mainMenu)
        {
            GameObject about = Child(canvas, "About");
            Child(about, "Credits").AddComponent<Text>().text = "CREDITS";
            about.SetActive(false);
            AboutMenu menu = AddMenu<AboutMenu>(about);
            menu.goBackEvent = Open(menu, mainMenu);
            return menu;
        }

        /// <summary>
        /// A menu with the two click sounds and one item a name: child 0 holds the Image and Button
        /// that highlight, child 1 the border Image.
        /// </summary>
        public static T AddMenu<T>(GameObject menuObject, params string[] items) where T : MenuBase
        {
            menuObject.AddComponent<AudioSource>();
            menuObject.AddComponent<AudioSource>().clip = Clip("select");
            Transform[] menuItems = new Transform[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Child(menuObject, items[i]);
                item.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, -70 * i);
                GameObject main = Child(item, "Main");
                Button button = main.AddComponent<Button>();
                button.targetGraphic = main.AddComponent<Image>();
                Child(item, "Border").AddComponent<Image>();
                menuItems[i] = item.transform;
            }
            T menu = menuObject.AddComponent<T>();
            Set(menu, "menuItemsArray", menuItems);
            Set(menu, "activeMenuItemColor", Color.white);
            Set(menu, "inactiveMenuItemColor", new Color(0.5f, 0.5f, 0.5f));
            Set(menu, "activeMenuItemScale", 1.1f);
            return menu;
        }

        /// <summary>
        /// What the inspector wires on a choose event: this menu closes and the next one opens.
        /// </summary>
        public static UnityEvent Open(MenuBase from, MenuBase to)
        {
            return Event(() =>
            {
                from.gameObject.SetActive(false);
                to.gameObject.SetActive(true);
            });
        }

        public static UnityEvent Event(UnityAction action)
        {
            UnityEvent unityEvent = new UnityEvent();
            unityEvent.AddListener(action);
            return unityEvent;
        }

        public static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>
        /// The lock of a tile bought by holding choose (ChooseLevelItem): its price and icon under
        /// lockParent, and the hold slider under sliderParent.
        /// </summary>
        public static void AddLock(ChooseLevelItem item, GameObject lockParent, GameObject sliderParent, Color lockedColor)
        {
            Set(item, "lockParent", lockParent);
            Set(item, "priceLabel", Child(lockParent, "Price").AddComponent<Text>());
            Slider slider = Child(sliderParent, "UnlockSlider").AddComponent<Slider>();
            slider.maxValue = 100f;
            Set(item, "unlockSlider", slider);
            GameObject icon = Child(lockParent, "LockIcon");
            icon.AddComponent<Image>();
            Set(item, "lockObject", icon);
            Set(item, "lockedColor", lockedColor);
            Set(item, "unlockableColor", Color.white);
            Set(item, "unlockIcon", BlankSprite());
        }

        /// <summary>
        /// Builds assets now and again after every engine reset, which destroys them with the scene.
        /// </summary>
        public static void KeepBuilt(Action build)
        {
            Engine.OnReset -= build;
            Engine.OnReset += build;
            build();
        }

        /// <summary>
        /// A scene root that stays inactive while it is wired, so Awake sees its fields set, as
        /// in a loaded scene.
        /// </summary>
        public static GameObject Root(string name)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        /// <summary>
        /// A new child object under parent, as the editor's hierarchy holds it.
        /// </summary>
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Sets a serialized field the way the inspector would.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            FieldInfo info = null;
            for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (info == null)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            info.SetValue(target, value);
        }

        /// <summary>
        /// Missing art: a blank 4x4 picture.
        /// </summary>
        public static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        }
    }
}
