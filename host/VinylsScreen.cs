// The garage's vinyls: the decal group carousel, the group editor with its colour grid, and the vinyl assets of the cars.
using Knife.DeferredDecals;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class VinylsScreen
    {
        static VynilsData data;

        /// <summary>
        /// The vinyls asset: two categories of three designs with blank thumbnails, shared by the
        /// cars and the menus' tiles (one asset until the engine resets).
        /// </summary>
        public static VynilsData Data
        {
            get
            {
                if (data == null)
                {
                    data = ScriptableObject.CreateInstance<VynilsData>();
                    data.vynils = new VynilDataObject[2];
                    for (int c = 0; c < data.vynils.Length; c++)
                    {
                        data.vynils[c] = new VynilDataObject { vynilMaterialArray = new VynilMaterialData[3] };
                        for (int d = 0; d < 3; d++)
                        {
                            Material material = new Material(Shader.Find("Standard"));
                            material.name = "Vinyl" + c + d;
                            data.vynils[c].vynilMaterialArray[d] = new VynilMaterialData { material = material, thumb = BlankSprite(), flipXDelta = 1f, flipYDelta = 1f };
                        }
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// What a car prefab's CarDecalManager holds: the bounding-box prefab (four edge meshes), the
        /// decal prefab, the vinyls and the spray sound.
        /// </summary>
        public static void CarParts(CarDecalManager decals)
        {
            GameObject box = Engine.CreateAsset("DecalBoundingBox");
            Transform[] edges = new Transform[4];
            for (int i = 0; i < edges.Length; i++)
            {
                edges[i] = Child(box, "Edge" + i).transform;
            }
            Set(box.AddComponent<DecalBoundingBox>(), "decalBoundingBoxMeshArray", edges);
            GameObject decal = Engine.CreateAsset("Decal");
            decal.AddComponent<Decal>();
            AudioSource spray = Child(decals.gameObject, "Spray").AddComponent<AudioSource>();
            spray.clip = Clip("spray");
            Set(decals, "decalObjectBoundingBox", box);
            Set(decals, "decalPrefab", decal);
            Set(decals, "vynilsData", Data);
            Set(decals, "sprayAudioSource", spray);
        }

        /// <summary>
        /// The group carousel and the group editor (opened by the carousel's create tile or the
        /// handbrake). The result is the garage menu's event that opens the carousel; it waits for the
        /// choose button's release, as the carousel expects.
        /// </summary>
        public static UnityEvent Build(GameObject canvas, MenuBase garageMenu, CarStandProperty stand)
        {
            GameObject screen = Child(canvas, "Vinyls");
            screen.SetActive(false);
            BrowseDecalsMenu browse = AddMenu<BrowseDecalsMenu>(screen);
            EditDecalsMenu edit = Editor(canvas, stand);
            Set(browse, "carStand", stand);
            Strip(browse, screen);
            Set(browse, "decalMenuItemPrefab", GroupTile());
            Set(browse, "deleteButton", Child(screen, "DeleteButton"));
            Set(browse, "editButton", Child(screen, "EditButton"));
            Set(browse, "createButtonText", Label(screen, "ChooseButton", "SELECT"));
            Set(browse, "totalDecalGroupsCountText", Label(screen, "Count", ""));
            Set(browse, "editDecalsMenu", edit);
            browse.menuItemChooseEvents = new[] { Open(browse, edit) };
            browse.goBackEvent = Open(browse, garageMenu);
            edit.goBackEvent = Event(() =>
            {
                edit.gameObject.SetActive(false);
                screen.SetActive(true);
                browse.initMenuItems();
            });
            return Event(() =>
            {
                garageMenu.gameObject.SetActive(false);
                screen.SetActive(true);
                browse.SetMenuActivated(false);
            });
        }

        static EditDecalsMenu Editor(GameObject canvas, CarStandProperty stand)
        {
            GameObject screen = Child(canvas, "VinylsEdit");
            screen.SetActive(false);
            EditDecalsMenu menu = AddMenu<EditDecalsMenu>(screen);
            Set(menu, "carStand", stand);
            GameObject list = Child(screen, "DecalItems");
            Strip(menu, list);
            Set(menu, "decalItemsParent", list);
            Set(menu, "decalUiItemPrefab", DecalTile());
            Set(menu, "chooseButtonText", Label(screen, "ChooseButton", "SELECT"));
            Set(menu, "deleteDecalButton", Child(screen, "DeleteButton"));

            // The car sides, in DecalSides order; scene objects that the editor only highlights.
            GameObject sides = Child(screen, "CarSides");
            GameObject row = Child(sides, "Sides");
            foreach (string side in new[] { "Left", "Right", "Top", "Front", "Back" })
            {
                GameObject tile = Child(row, side);
                Child(tile, "Icon").AddComponent<Image>();
                Label(tile, "Label", side.ToUpper());
                Child(tile, "Selected").SetActive(false);
            }
            sides.SetActive(false);
            Set(menu, "carChooseSidesParent", sides.transform);

            GameObject panel = Child(screen, "ControlPanel");
            Set(menu, "stretchModeText", Label(panel, "StretchMode", "STRETCH MODE"));
            Set(menu, "rotateModeText", Label(panel, "RotateMode", "ROTATE"));
            Set(menu, "scaleModeText", Label(panel, "ScaleMode", "SCALE"));
            Set(menu, "mirroringTextToChangeColor", Label(Child(panel, "Mirror"), "Label", "MIRROR"));
            panel.SetActive(false);
            Set(menu, "decalsControlPanelObject", panel);
            Set(menu, "decalColorPicker", ColorGrid(screen));
            return menu;
        }

        /// <summary>
        /// Three rows of ten swatches (the first white), and the selection mark.
        /// </summary>
        static DecalColorPicker ColorGrid(GameObject parent)
        {
            GameObject grid = Child(parent, "DecalColors");
            grid.SetActive(false);
            Transform[] rows = new Transform[3];
            for (int r = 0; r < rows.Length; r++)
            {
                rows[r] = Child(grid, "Row" + r).transform;
                for (int i = 0; i < 10; i++)
                {
                    Color swatch = r == 0 && i == 0 ? Color.white : new Color(i / 9f, 1f - i / 9f, r / 2f);
                    GameObject item = Child(rows[r].gameObject, "Swatch" + i);
                    item.transform.localPosition = new Vector3(50 * i, -50 * r, 0);
                    item.AddComponent<Image>().color = swatch;
                }
            }
            DecalColorPicker picker = AddMenu<DecalColorPicker>(grid);
            Set(picker, "menuItemsParent", rows);
            Set(picker, "selectionMark", Child(grid, "SelectionMark").transform);
            return picker;
        }

        /// <summary>
        /// The strip layout both menus share: items from x 0 in steps of 200, shown up to x 1200.
        /// </summary>
        static void Strip(MenuBase menu, GameObject parent)
        {
            Set(menu, "itemsParent", Child(parent, "Items"));
            Set(menu, "menuItemStepX", 200f);
            Set(menu, "menuItemsVisibilityRightEdgeX", 1200f);
        }

        /// <summary>
        /// A group tile: child 0 the frame, the plus, the number, up to six tinted thumbnails, the
        /// arrows, and last the hold-to-delete label with its slider.
        /// </summary>
        static GameObject GroupTile()
        {
            GameObject tile = Tile("DecalGroupTile");
            GameObject numbers = Child(tile, "Numbers");
            GameObject thumbs = Child(tile, "Thumbs");
            for (int i = 0; i < 6; i++)
            {
                Child(thumbs, "Thumb" + i).AddComponent<Image>();
            }
            DecalUIItem item = tile.AddComponent<DecalUIItem>();
            Set(item, "plusParent", Child(tile, "Plus"));
            Set(item, "numnbersParent", numbers);
            Set(item, "numberText", Label(numbers, "Number", ""));
            Set(item, "decalThumbsParent", thumbs.transform);
            TileParts(item, tile, "Delete");
            return tile;
        }

        /// <summary>
        /// A decal, category or design tile: child 0 the frame, the thumbnail, the plus, the arrows,
        /// the delete slider, and last the selection marker.
        /// </summary>
        static GameObject DecalTile()
        {
            GameObject tile = Tile("DecalTile");
            DecalUiItemEdit item = tile.AddComponent<DecalUiItemEdit>();
            Set(item, "thumbImage", Child(tile, "Thumb").AddComponent<Image>());
            Set(item, "plusSignGameObject", Child(tile, "Plus"));
            TileParts(item, tile, "Selected");
            return tile;
        }

        static GameObject Tile(string name)
        {
            GameObject tile = Engine.CreateAsset(name);
            tile.AddComponent<RectTransform>();
            Child(tile, "Frame").AddComponent<Image>();
            return tile;
        }

        static void TileParts(DecalUiItemParent item, GameObject tile, string last)
        {
            GameObject arrows = Child(tile, "Arrows");
            Child(arrows, "Left");
            Child(arrows, "Right");
            GameObject marker = Child(tile, last);
            marker.SetActive(false);
            Label(marker, "Label", last.ToUpper());
            Slider slider = Child(marker, "Slider").AddComponent<Slider>();
            slider.maxValue = 100f;
            Set(item, "arrowsObject", arrows);
            Set(item, "vynilsData", Data);
            Set(item, "deleteSlider", slider);
            Set(item, "deleteSliderSpeed", 100f);
        }

        static Text Label(GameObject parent, string name, string text)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
