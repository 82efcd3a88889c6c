// The garage's looks screens: body and wheels (body kits, rim kits, wheel paint, smoke), body paint
// (paint shop strips and the free colour picker), and the camera that moves to each screen's view.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class LooksScreen
    {
        static readonly Color Locked = new Color(0.4f, 0.4f, 0.4f);
        static Transform showroom;
        static PlayerData playerData;

        /// <summary>
        /// Builds both sub-menus of the garage under the canvas: result 0 is the body and wheels
        /// menu, result 1 the body paint menu; both go back to the garage menu.
        /// </summary>
        public static MenuBase[] Build(GameObject canvas, MenuBase garage, CarStandProperty stand)
        {
            // The garage's cars in catalogue order, as BodyKitChooseMenu and ColorPickerMenu index them.
            showroom = Child(canvas.transform.parent.gameObject, "ShowroomCars").transform;
            showroom.gameObject.SetActive(false);
            CarDataStorage[] data = new CarDataStorage[Cars.Prefabs.Length];
            for (int i = 0; i < data.Length; i++)
            {
                Object.Instantiate(Cars.Prefabs[i], showroom);
                data[i] = Cars.Prefabs[i].GetComponent<CarLookManager>().CarDataObject;
            }
            // One player data asset for the whole run, as the scene's asset would be.
            if (playerData == null)
            {
                playerData = ScriptableObject.CreateInstance<PlayerData>();
            }
            GameObject player = Child(canvas, "PlayerProfile");
            Set(player.AddComponent<PlayerProfile>(), "currentPlayerData", playerData);

            GameObject[] rimTiles = { Tile("Rims0", 0, Color.white), Tile("Rims1", 3000, Color.white) };
            GameObject[] colourTiles =
            {
                Tile("Stock", 0, Color.white), Tile("White", 1000, Color.white), Tile("Black", 1500, Color.black),
                Tile("Yellow", 2500, new Color(1f, 1f, 0f)), Tile("Green", 5000, new Color(0f, 0.8f, 0.2f)), Tile("Gold", 100000, new Color(1f, 0.8f, 0.2f)),
                Tile("Red", 3000, new Color(1f, 0f, 0f)), Tile("Blue", 3000, new Color(0f, 0f, 1f)), Tile("Orange", 3500, new Color(1f, 0.5f, 0f)),
                Tile("Purple", 4000, new Color(0.5f, 0f, 1f)), Tile("Silver", 4500, new Color(0.75f, 0.75f, 0.75f)), Tile("Pink", 6000, new Color(1f, 0.4f, 0.7f)),
            };

            GameObject bodyObject = Child(canvas, "BodyAndWheels");
            bodyObject.SetActive(false);
            BodyAndWheelsChooseMenu body = AddMenu<BodyAndWheelsChooseMenu>(bodyObject, "BodyKits", "RimKits", "Rims", "RimColour", "OuterRims", "Brakes", "Smoke");
            Set(body, "cameraViewPosition", new Vector3(3f, 1.5f, -4f));
            BodyKitChooseMenu kits = Kits(canvas, showroom, data);
            ChooseColorMenu rimShop = Strip(canvas, "RimShop", stand, rimTiles, false, body);
            ChooseColorMenu wheelPaint = Strip(canvas, "WheelPaint", stand, colourTiles, false, body);
            ChooseColorMenu smokeShop = Strip(canvas, "SmokeShop", stand, colourTiles, true, body);
            body.menuItemChooseEvents = new[]
            {
                KitType(kits, 0),
                KitType(kits, 1),
                Shop(body, rimShop, 0, kits),
                Shop(body, wheelPaint, 3, kits),
                Shop(body, wheelPaint, 2, kits),
                Shop(body, wheelPaint, 4, kits),
                Shop(body, smokeShop, 6, kits),
            };
            body.goBackEvent = Event(() =>
            {
                kits.ResetOnBack();
                ShowPanel(kits, false);
                bodyObject.SetActive(false);
                garage.gameObject.SetActive(true);
            });

            GameObject paintObject = Child(canvas, "BodyPaint");
            paintObject.SetActive(false);
            BodyPaintChooseMenu paint = AddMenu<BodyPaintChooseMenu>(paintObject, "CarColour", "Windows", "CustomColour", "CustomRims", "CustomBrakes");
            Set(paint, "cameraViewPosition", new Vector3(-3f, 1.5f, -4f));
            ChooseColorMenu bodyShop = Strip(canvas, "BodyShop", stand, colourTiles, false, paint);
            ColorPickerMenu picker = Picker(canvas, showroom, data);
            paint.menuItemChooseEvents = new[]
            {
                Shop(paint, bodyShop, 1, picker),
                Shop(paint, bodyShop, 5, picker),
                PickPart(picker, 0),
                PickPart(picker, 1),
                PickPart(picker, 2),
            };
            paint.goBackEvent = Event(() =>
            {
                ShowPanel(picker, false);
                paintObject.SetActive(false);
                garage.gameObject.SetActive(true);
            });

            GameObject camera = canvas.transform.parent.Find("Main Camera").gameObject;
            MainMenuCameraManager mover = camera.AddComponent<MainMenuCameraManager>();
            Set(mover, "cameraMoveSpeed", 3f);
            Set(mover, "menuScreensArray", new MenuBase[] { body, paint, kits });
            return new MenuBase[] { body, paint };
        }

        /// <summary>
        /// The "click PATH" command: the UI button of the active object at that path is pressed.
        /// </summary>
        public static void Click(string path)
        {
            GameObject target = GameObject.Find(path);
            Button button = target == null ? null : target.GetComponent<Button>();
            if (button == null)
            {
                Debug.Log("no button at " + path);
                return;
            }
            button.onClick.Invoke();
            Engine.Step();
        }

        /// <summary>
        /// The "pick #RRGGBB" command: the open colour picker takes that colour.
        /// </summary>
        public static void Pick(string html)
        {
            Color color;
            FlexibleColorPicker picker = Object.FindObjectOfType<FlexibleColorPicker>();
            if (picker != null && ColorUtility.TryParseHtmlString(html, out color))
            {
                picker.color = color;
            }
            Engine.Step();
        }

        /// <summary>
        /// Opens a paint shop strip on one setting; the side panel of the menu closes.
        /// </summary>
        static UnityEvent Shop(MenuBase from, ChooseColorMenu strip, int setting, MenuBase panel)
        {
            return Event(() =>
            {
                panel.ResetOnBack();
                ShowPanel(panel, false);
                from.gameObject.SetActive(false);
                strip.initialize(setting);
                strip.gameObject.SetActive(true);
            });
        }

        static UnityEvent PickPart(ColorPickerMenu picker, int part)
        {
            return Event(() =>
            {
                ShowPanel(picker, true);
                picker.setColorChange(part);
            });
        }

        /// <summary>
        /// Opens the kit panel on one kit type; a preview of the type shown before is dropped.
        /// </summary>
        static UnityEvent KitType(BodyKitChooseMenu kits, int type)
        {
            return Event(() =>
            {
                ShowPanel(kits, true);
                kits.ResetOnBack();
                kits.setBodyKitChange(type);
            });
        }

        /// <summary>
        /// The picker and the kit panel change the current car's showroom copy: while one is open,
        /// that copy, with the saved looks, takes the stand car's place; on close the stand car
        /// comes back with the saved looks.
        /// </summary>
        static void ShowPanel(MenuBase panel, bool show)
        {
            panel.gameObject.SetActive(show);
            GameObject standCar = GarageScreen.Stand.getCurrentCarObject();
            Transform copy = showroom.GetChild(SavesManager.GetInt("current_car_key_", 0));
            foreach (Transform car in showroom)
            {
                car.gameObject.SetActive(car == copy);
            }
            copy.position = standCar.transform.position;
            copy.rotation = standCar.transform.rotation;
            showroom.gameObject.SetActive(show);
            standCar.SetActive(!show);
            (show ? copy.gameObject : standCar).GetComponent<CarLookManager>().initCarVisual();
        }

        /// <summary>
        /// A paint shop strip: tiles under "Tiles", the selection mark, the choose label, a scroll bar
        /// when the tiles do not all fit on screen (nine), and (for smoke) the two preview particle
        /// systems.
        /// </summary>
        static ChooseColorMenu Strip(GameObject canvas, string name, CarStandProperty stand, GameObject[] tiles, bool smoke, MenuBase back)
        {
            GameObject strip = Child(canvas, name);
            strip.SetActive(false);
            GameObject items = Child(strip, "Tiles");
            items.AddComponent<RectTransform>();
            GameObject mark = Child(strip, "SelectionMark");
            mark.AddComponent<RectTransform>();
            mark.AddComponent<Image>();
            Text label = Child(Child(strip, "Choose"), "Label").AddComponent<Text>();
            ChooseColorMenu menu = AddMenu<ChooseColorMenu>(strip);
            Set(menu, "carCustomizationItemPrefabArray", tiles);
            Set(menu, "carStandProperty", stand);
            if (tiles.Length > 9)
            {
                Set(menu, "scrollBar", Child(strip, "ScrollBar").AddComponent<Scrollbar>());
            }
            Set(menu, "itemsStartPosition", new Vector2(-400f, 0f));
            Set(menu, "itemDelta", 160f);
            Set(menu, "scrollViewMoveStepX", 160f);
            Set(menu, "itemsParentTransform", items.transform);
            Set(menu, "selectionMark", mark.transform);
            Set(menu, "chooseLabel", label);
            if (smoke)
            {
                GameObject particles = Child(strip, "SmokePreview");
                Child(particles, "Smoke0").AddComponent<ParticleSystem>();
                Child(particles, "Smoke1").AddComponent<ParticleSystem>();
                Set(menu, "tireBurnutParticleObject", particles);
            }
            menu.goBackEvent = Open(menu, back);
            return menu;
        }

        /// <summary>
        /// A tile prefab: child 0 the highlight frame, the colour image, the lock with its price, the unlock slider, and
        /// last the two navigation arrows; its LevelData holds the colour, picture and price.
        /// </summary>
        static GameObject Tile(string name, int price, Color color)
        {
            GameObject tile = Engine.CreateAsset(name);
            tile.AddComponent<RectTransform>();
            tile.AddComponent<AudioSource>();
            Child(tile, "Frame").AddComponent<Image>();
            Image image = Child(tile, "Colour").AddComponent<Image>();
            ColorUnlockMenuItem item = tile.AddComponent<ColorUnlockMenuItem>();
            AddLock(item, Child(tile, "Lock"), tile, Locked);
            GameObject arrows = Child(tile, "Arrows");
            Child(arrows, "Left").AddComponent<Image>();
            Child(arrows, "Right").AddComponent<Image>();

            LevelData data = ScriptableObject.CreateInstance<LevelData>();
            data.name = data.levelName = name;
            data.levelUnlockPrice = price;
            data.color = color;
            data.mainImage = BlankSprite();
            Set(item, "colorSpriteImage", image);
            Set(item, "levelData", data);
            return tile;
        }

        /// <summary>
        /// The body kit and rim panel (children 0 and 1), each item clicked to preview or choose,
        /// and the buy button whose price text is child 0 of child 0.
        /// </summary>
        static BodyKitChooseMenu Kits(GameObject canvas, Transform showroom, CarDataStorage[] data)
        {
            GameObject panel = Child(canvas, "BodyKits");
            panel.SetActive(false);
            BodyKitChooseMenu menu = AddMenu<BodyKitChooseMenu>(panel);
            Transform bodyKits = KitItems(Child(panel, "BodyKitsPanel"), "BodyKit", 3, menu);
            Transform rims = KitItems(Child(panel, "RimsPanel"), "Rim", 2, menu);
            GameObject buy = Child(panel, "Buy");
            Child(Child(buy, "Price"), "Label").AddComponent<Text>();
            buy.AddComponent<Button>().onClick.AddListener(menu.buyItem);
            buy.SetActive(false);
            Set(menu, "bodyKitsMenuItemsParent", bodyKits);
            Set(menu, "rimsMenuItemsParent", rims);
            Set(menu, "carScriptableObjects", data);
            Set(menu, "carsArrayParent", showroom);
            Set(menu, "buyButtonObject", buy);
            Set(menu, "cameraViewPosition", new Vector3(0f, 1f, -3f));
            return menu;
        }

        static Transform KitItems(GameObject panel, string name, int count, BodyKitChooseMenu menu)
        {
            GameObject items = Child(panel, "Items");
            for (int i = 0; i < count; i++)
            {
                GameObject item = Child(items, name + i);
                GameObject main = Child(item, "Main");
                main.AddComponent<Button>().targetGraphic = main.AddComponent<Image>();
                Child(item, "Frame").AddComponent<Image>();
                Child(item, "Label").AddComponent<Text>().text = name.ToUpper() + " " + i;
                Child(item, "Lock").AddComponent<Image>();
                item.AddComponent<Button>().onClick.AddListener(() => menu.chooseItem(item.transform));
            }
            return items.transform;
        }

        static ColorPickerMenu Picker(GameObject canvas, Transform showroom, CarDataStorage[] data)
        {
            GameObject panel = Child(canvas, "ColorPicker");
            panel.SetActive(false);
            FlexibleColorPicker colorPicker = Child(panel, "Picker").AddComponent<FlexibleColorPicker>();
            GameObject swatches = Child(panel, "Swatches");
            Transform[] parents = new Transform[3];
            for (int i = 0; i < parents.Length; i++)
            {
                parents[i] = Child(swatches, "Row" + i).transform;
                Child(parents[i].gameObject, "Swatch").AddComponent<Image>();
            }
            ColorPickerMenu menu = AddMenu<ColorPickerMenu>(panel);
            Set(menu, "colorPicker", colorPicker);
            Set(menu, "carsArrayParent", showroom);
            Set(menu, "carScriptableObjects", data);
            Set(menu, "MenuItemParents", parents);
            return menu;
        }
    }
}
