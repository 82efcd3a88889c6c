// The garage screen: car choice on the stand, engine upgrades, the dyno stand; paint, body kits and vinyls join later.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    /// <summary>
    /// Builds the garage menu and its sub-screens under the canvas, and places the car catalogue,
    /// stand and chassis panel in the world beside it. It publishes Stand, CarSelection and Dyno
    /// for the screens built later.
    /// </summary>
    public static class GarageScreen
    {
        /// <summary>
        /// Set by Build for the screens that join the garage later (paint shop, body kits, vinyls):
        /// the stand showing the chosen car, the car selection (its colorChooseCanvas opens the paint
        /// shop) and the dyno (MainMenu.dynoStandMenuAction opens it).
        /// </summary>
        public static CarStandProperty Stand;
        /// <summary>
        /// Set in Build before the looks and vinyl screens are built.
        /// </summary>
        public static CarSelectionMenu CarSelection;
        public static DynoStandMenu Dyno;

        static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

        public static MenuBase Build(GameObject canvas, MainMenu mainMenu)
        {
            GameObject garage = Child(canvas, "GarageMenu");
            // Hidden until a menu opens it.
            garage.SetActive(false);
            // Item names follow menuItemChooseEvents below: Cars, Engine, Dyno, Paint,
            // BodyAndWheels, Vinyls.
            GarageMenu menu = AddMenu<GarageMenu>(garage, "Cars", "Engine", "Dyno", "Paint", "BodyAndWheels", "Vinyls");
            menu.goBackEvent = Open(menu, mainMenu);

            // The world is the canvas's parent; catalogue, stand and chassis panel sit there, not
            // on the canvas.
            GameObject world = canvas.transform.parent.gameObject;
            CarCatalogManager catalog = Child(world, "CarCatalog").AddComponent<CarCatalogManager>();
            // Cars.Prefabs is read at this point, so the cars must already be built.
            Set(catalog, "carsArray", Cars.Prefabs);
            GameObject standObject = Child(world, "CarStand");
            // Stand must be set before the sub-screens are built, because they read this static
            // field.
            Stand = standObject.AddComponent<CarStandProperty>();
            Set(Stand, "carInstantiatePoint", Child(standObject, "CarPoint").transform);
            Set(Stand, "carCatalogManager", catalog);
            // The stand receives the hidden chassis panel built by Chassis.
            Set(Stand, "carCustomizationManager", Chassis(world));

            CarSelection = CarSelectionScreen(canvas, menu);
            Dyno = DynoScreen(canvas, menu);
            // Dyno must exist before CarSelection can receive it as its dynoCanvas.
            Scenes.Set(CarSelection, "dynoCanvas", Dyno.gameObject);
            MenuBase[] looks = LooksScreen.Build(canvas, menu, Stand);
            // looks[1] serves as both the car selection's colour canvas and the Paint item;
            // looks[0] is BodyAndWheels.
            Scenes.Set(CarSelection, "colorChooseCanvas", looks[1].gameObject);
            menu.menuItemChooseEvents = new[]
            {
                Open(menu, CarSelection),
                Open(menu, EngineScreen(canvas, menu)),
                Open(menu, Dyno),
                Open(menu, looks[1]),
                Open(menu, looks[0]),
                VinylsScreen.Build(canvas, menu, Stand),
            };
            return menu;
        }

        static CarSelectionMenu CarSelectionScreen(GameObject canvas, GarageMenu garage)
        {
            GameObject screen = Child(canvas, "CarSelection");
            screen.SetActive(false);
            // The stat labels sit on the car selection screen but are wired to the Stand.
            Set(Stand, "carNameTextLabel", Child(screen, "CarName").AddComponent<Text>());
            Set(Stand, "carEngineRpmTextLabel", Child(screen, "CarRpm").AddComponent<Text>());
            Set(Stand, "carSpeedTextLabel", Child(screen, "CarSpeed").AddComponent<Text>());
            Set(Stand, "carWeightLabel", Child(screen, "CarWeight").AddComponent<Text>());
            GameObject customize = Child(screen, "CustomizeButton");
            GameObject dyno = Child(screen, "DynoButton");
            // The customize and dyno buttons are shared by the unlock tile and the selection menu.
            CarUnlockMenuItem unlock = UnlockItem(Child(screen, "CarUnlock"));
            Set(unlock, "customizeButton", customize);
            Set(unlock, "dynoButton", dyno);

            CarSelectionMenu menu = AddMenu<CarSelectionMenu>(screen);
            Set(Stand, "carSelectionMenu", menu);
            Set(menu, "carUnlockMenuItem", unlock);
            Set(menu, "carStandProperty", Stand);
            Set(menu, "chooseLabel", Child(Child(screen, "ChooseButton"), "Label").AddComponent<Text>());
            Set(menu, "customizeButton", customize);
            Set(menu, "dynoButton", dyno);
            Set(menu, "carselectionCanvas", screen);
            // The demo notice starts hidden.
            menu.notAvailableInDemoPanel = Child(screen, "NotInDemo");
            menu.notAvailableInDemoPanel.SetActive(false);
            menu.goBackEvent = Open(menu, garage);
            return menu;
        }

        static MenuBase EngineScreen(GameObject canvas, GarageMenu garage)
        {
            GameObject screen = Child(canvas, "EngineUpgrade");
            screen.SetActive(false);
            EngineUpgradeCanvas menu = AddMenu<EngineUpgradeCanvas>(screen);
            // Four tiles, one for each entry of the car data's four engine upgrade levels.
            Transform[] levels = new Transform[4];
            for (int i = 0; i < levels.Length; i++)
            {
                // Children: lock overlay, button, highlight, last the equipped mark.
                GameObject item = Child(screen, "Engine" + i);
                // UnlockItem runs first so that Lock becomes child 0, before Main, Highlight and
                // Equipped.
                UnlockItem(item);
                GameObject main = Child(item, "Main");
                main.AddComponent<Button>().targetGraphic = main.AddComponent<Image>();
                Child(item, "Highlight").AddComponent<Image>();
                // The equipped mark starts hidden.
                Child(item, "Equipped").SetActive(false);
                levels[i] = item.transform;
            }
            Set(menu, "menuItemsArray", levels);
            Set(menu, "carStand", Stand);
            Set(menu, "carNameLabel", Child(screen, "CarName").AddComponent<Text>());
            Set(menu, "carEngineRpmLabel", StatLabel(screen, "Rpm"));
            Set(menu, "carSpeedLabel", StatLabel(screen, "Speed"));
            Set(menu, "carWeightLabel", StatLabel(screen, "Weight"));
            // The colours for stats that rise or fall with an upgrade.
            Set(menu, "increaseColor", new Color(0f, 1f, 0f));
            Set(menu, "decreaseColor", Color.red);
            Set(menu, "chooseLabel", Child(Child(screen, "ChooseButton"), "Label").AddComponent<Text>());
            menu.goBackEvent = Open(menu, garage);
            return menu;
        }

        static DynoStandMenu DynoScreen(GameObject canvas, GarageMenu garage)
        {
            GameObject screen = Child(canvas, "DynoStand");
            screen.SetActive(false);
            DynoStandMenu menu = AddMenu<DynoStandMenu>(screen);
            // In DynoStandMenu's order; offset and distance ×100, stiffness and counter-steer ×10.
            string[] names = { "FrontCamber", "RearCamber", "FrontOffset", "RearOffset", "FrontSuspension", "RearSuspension", "ForwardStiffness", "SidewaysStiffness", "CounterSteer", "SteerAngle" };
            // Ranges are on the scaled slider values. Example: FrontOffset 50 to 100 is 0.5 to 1.0
            // once divided by 100, the same range as the chassis offset slider; FrontSuspension 5
            // to 50 is 0.05 to 0.5.
            float[] min = { -10f, -10f, 50f, 50f, 5f, 5f, 5f, 5f, 0f, 20f };
            float[] max = { 10f, 10f, 100f, 100f, 50f, 50f, 20f, 20f, 10f, 60f };
            Transform[] items = new Transform[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject item = Child(screen, names[i]);
                Child(item, "Highlight").AddComponent<Image>();
                Child(item, "Thumb").AddComponent<Image>();
                Slider slider = item.AddComponent<Slider>();
                slider.minValue = min[i];
                slider.maxValue = max[i];
                items[i] = item.transform;
            }
            Set(menu, "menuItemsArray", items);
            Set(menu, "carStand", Stand);
            GameObject apply = Child(screen, "ApplyButton");
            // The apply button starts hidden.
            apply.SetActive(false);
            Set(menu, "applyButton", apply);
            Set(menu, "resetButton", Child(screen, "ResetButton"));
            Set(menu, "sliderValueChangeSpeed", 20f);
            // The dyno receives the training track from Tracks.
            menu.trainingLevelData = Tracks.Training;
            menu.goBackEvent = Open(menu, garage);
            return menu;
        }

        /// <summary>
        /// The chassis sliders, on a panel no menu opens: the stand hands them its car.
        /// </summary>
        static CarCustomizationManager Chassis(GameObject world)
        {
            // The panel stays inactive; only its sliders are used.
            GameObject panel = Child(world, "Chassis");
            panel.SetActive(false);
            CarCustomizationManager chassis = panel.AddComponent<CarCustomizationManager>();
            // The call order sets the names: frontOffset gets "Slider0", and clutchThreshold, the
            // twelfth, gets "Slider11".
            chassis.frontOffset = ChassisSlider(panel, 0.5f, 1f);
            chassis.rearOffset = ChassisSlider(panel, 0.5f, 1f);
            chassis.frontCamber = ChassisSlider(panel, -10f, 10f);
            chassis.rearCamber = ChassisSlider(panel, -10f, 10f);
            chassis.frontSuspensionDistances = ChassisSlider(panel, 0.05f, 0.5f);
            chassis.rearSuspensionDistances = ChassisSlider(panel, 0.05f, 0.5f);
            chassis.frontSuspensionDampers = ChassisSlider(panel, 0.1f, 1f);
            chassis.rearSuspensionDampers = ChassisSlider(panel, 0.1f, 1f);
            chassis.frontSuspensionSprings = ChassisSlider(panel, 0.1f, 1f);
            chassis.rearSuspensionSprings = ChassisSlider(panel, 0.1f, 1f);
            chassis.gearShiftingThreshold = ChassisSlider(panel, 0.5f, 0.95f);
            chassis.clutchThreshold = ChassisSlider(panel, 0.1f, 0.9f);
            return chassis;
        }

        static Slider ChassisSlider(GameObject panel, float min, float max)
        {
            // The name is taken from childCount before the new child is added, so the first slider
            // on an empty panel is "Slider0".
            Slider slider = Child(panel, "Slider" + panel.transform.childCount).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        /// <summary>
        /// A lock tile: child 0 the lock overlay (price, hold slider, lock icon), an AudioSource.
        /// </summary>
        static CarUnlockMenuItem UnlockItem(GameObject item)
        {
            item.AddComponent<AudioSource>();
            CarUnlockMenuItem unlock = item.AddComponent<CarUnlockMenuItem>();
            // Lock is the tile's first child whenever the tile had no children before, which is
            // how EngineScreen calls it; the same object is passed twice to AddLock.
            GameObject lockOverlay = Child(item, "Lock");
            AddLock(unlock, lockOverlay, lockOverlay, Grey);
            return unlock;
        }

        static Text StatLabel(GameObject screen, string name)
        {
            Text label = Child(screen, name).AddComponent<Text>();
            // The Up and Down images are children of each stat label.
            Child(label.gameObject, "Up").AddComponent<Image>();
            Child(label.gameObject, "Down").AddComponent<Image>();
            return label;
        }
    }
}
