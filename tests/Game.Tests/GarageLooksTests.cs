/*
 * Exercises the paint shop, the colour picker and the body-and-wheels menus: previewing on the
 * stand car, buying with money or gold, applying, and backing out. Purchases with money hold
 * Return past a second; rim and body-kit purchases with gold are clicks through Host.LooksScreen
 * on the Buy button. Results are read from SavesManager keys prefixed with the car's name, from
 * money and gold, and from the materials and child objects of cars in the scene. FreshCar spawns a
 * separate car, so a look that reaches it was saved, not only previewed on the stand.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GarageLooksTests : GameTest
    {
        /// <summary>
        /// Matches the saved hex #00CC33FF: 0.8 × 255 = 204 (CC) and 0.2 × 255 = 51 (33).
        /// </summary>
        static readonly Color Green = new Color(0f, 0.8f, 0.2f);

        /// <summary>
        /// Garage item 3 (body paint) or 4 (body and wheels), then that menu's item.
        /// </summary>
        static void OpenLooks(int garageItem, int item, int money = 0)
        {
            OpenGarage(garageItem, money);
            for (int i = 0; i < item; i++)
            {
                Press(KeyCode.DownArrow);
            }
            Press(KeyCode.Return);
        }

        static void Browse(int tiles)
        {
            for (int i = 0; i < tiles; i++)
            {
                Press(KeyCode.RightArrow);
            }
        }

        /// <summary>
        /// The looks component of the car on the garage stand, which is the car that shows
        /// previews.
        /// </summary>
        static CarLookManager StandCar()
        {
            return Object.FindObjectOfType<CarStandProperty>().getCurrentCarObject().GetComponent<CarLookManager>();
        }

        static CarLookManager FreshCar()
        {
            // A second car from the first prefab, set up by initCarVisual outside the shop
            // screens, used to see whether a look reached the saves.
            CarLookManager car = Object.Instantiate(Host.Cars.Prefabs[0]).GetComponent<CarLookManager>();
            car.initCarVisual();
            return car;
        }

        static Color Paint(Component car)
        {
            // Paint is the _Color of the Body child's first material; Unity's materials property
            // hands back per-renderer copies, so reading it does not touch the shared material.
            return car.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].GetColor("_Color");
        }

        /// <summary>
        /// The one car the player sees in the garage.
        /// </summary>
        static CarLookManager SeenCar()
        {
            // Assert.Single fails if any other CarLookManager exists, so callers also prove that
            // no extra car is left in the scene.
            return Assert.Single(Object.FindObjectsOfType<CarLookManager>());
        }

        static bool HasKit(Component car, string kit)
        {
            // Kits are child objects switched on and off; a missing path makes Find return null,
            // and the gameObject access then throws.
            return car.transform.Find(kit).gameObject.activeSelf;
        }

        [Fact]
        public void PaintShopPreviewsBuysAndAppliesAColourThatAFreshCarShows()
        {
            // With 6000 and green tile 4 costing 5000, browsing four tiles previews green. The
            // hold buys it (1000 left, index 4 unlocked), and Return applies it, saving the colour
            // as hex and marking the tile.
            OpenLooks(3, 0, 6000);
            Browse(4);
            Assert.Equal(Green, Paint(StandCar()));
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Assert.Equal(1000, DriftKingPlayer.Instance.Money);
            Assert.Equal(1, SavesManager.GetInt("Falcon_car_color_unlocked_index4", 0));
            Press(KeyCode.Return);
            Assert.Equal("#00CC33FF", SavesManager.GetString("Falcon_car_color_unlocked", ""));
            Assert.NotNull(GameObject.Find("Canvas/BodyShop/Tiles/Green(Clone)/SelectionMark(Clone)"));
            Assert.Equal(Green, Paint(FreshCar()));
        }

        [Fact]
        public void BackAfterPreviewingAnOwnedTileKeepsTheAppliedColour()
        {
            // Tile 2, owned and black, is previewed but not applied. Back must leave the applied
            // index at 0 or unset, keep the stand car and a fresh car unpainted, and return to the
            // paint menu.
            SavesManager.SetInt("Falcon_car_color_unlocked_index2", 1);
            OpenLooks(3, 0);
            Browse(2);
            Assert.Equal(Color.black, Paint(StandCar()));
            Press(KeyCode.Escape);
            Assert.Equal(0, SavesManager.GetInt("Falcon_car_color_unlocked_index", 0));
            Assert.NotEqual(Color.black, Paint(StandCar()));
            Assert.NotEqual(Color.black, Paint(FreshCar()));
            Assert.True(GameObject.Find("Canvas/BodyPaint").activeSelf);
        }

        [Fact]
        public void ASavedTileNearTheEndOpensTheRowOnItsLastPage()
        {
            // Tile 6 is owned and applied, so opening the shop scrolls the tile row to its last
            // page; after 0.5 s the row's x offset must be -480.
            SavesManager.SetInt("Falcon_car_color_unlocked_index6", 1);
            SavesManager.SetInt("Falcon_car_color_unlocked_index", 6);
            OpenLooks(3, 0);
            Engine.Wait(0.5f);
            Assert.Equal(-480f, GameObject.Find("Canvas/BodyShop/Tiles").GetComponent<RectTransform>().anchoredPosition.x);
        }

        [Fact]
        public void BackFromAStripWithoutAScrollBarClearsItsTiles()
        {
            // Item 2 opens the rim strip; leaving and reopening it must show two tiles, not the
            // old ones plus a new set.
            OpenLooks(4, 2);
            Press(KeyCode.Escape);
            Press(KeyCode.Return);
            Assert.Equal(2, GameObject.Find("Canvas/RimShop/Tiles").transform.childCount);
        }

        [Fact]
        public void RimTilesSaveTheKitIndexAndTileZeroIsFree()
        {
            // Rim tile 1 costs the full 3000. Buying and then applying it saves index 1, and a
            // fresh car shows Rims1. Tile 0 is then applied with no purchase, and the default of 1
            // proves that 0 was written.
            OpenLooks(4, 2, 3000);
            Browse(1);
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Press(KeyCode.Return);
            Assert.Equal(0, DriftKingPlayer.Instance.Money);
            Assert.Equal(1, SavesManager.GetInt("Falcon_rims_unlocked_index", 0));
            Assert.True(FreshCar().transform.Find("Wheels/FL/Rims1").gameObject.activeSelf);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Assert.Equal(0, SavesManager.GetInt("Falcon_rims_unlocked_index", 1));
        }

        [Fact]
        public void AnUnaffordableTileCannotBeBought()
        {
            // At 1000, item 3's tile 5 is out of reach, so even a 1.2 s hold leaves the money, its
            // unlock key and the applied index unchanged.
            OpenLooks(4, 3, 1000);
            Browse(5);
            Host.Commands.Hold(KeyCode.Return, 1.2f);
            Assert.Equal(1000, DriftKingPlayer.Instance.Money);
            Assert.Equal(0, SavesManager.GetInt("Falcon_rims_color_unlocked_index5", 0));
            Assert.Equal(0, SavesManager.GetInt("Falcon_rims_color_unlocked_index", 0));
        }

        [Fact]
        public void ThePickerColourShowsOnTheSavedCurrentCarInSight()
        {
            // Current car 1 is Viper; the picker (paint item 2) must colour the single car in
            // sight, and that car must be the Viper.
            SavesManager.SetInt("current_car_key_", 1);
            OpenLooks(3, 2);
            Host.LooksScreen.Pick("#00CC33");
            Assert.Equal("Viper", SeenCar().GetComponent<CarManager>().carName);
            Assert.Equal(Green, Paint(SeenCar()));
        }

        [Fact]
        public void BuyingARimWithGoldKeepsTheChoiceAndTheGoldStaysSpentForTheRun()
        {
            // Rim1 is priced at 30 gold and buying it leaves 20, so the profile starts with 50;
            // after Back the rim stays on the car.
            OpenLooks(4, 1);
            Host.LooksScreen.Click("Canvas/BodyKits/RimsPanel/Items/Rim1");
            Assert.Equal("30", GameObject.Find("Canvas/BodyKits/Buy/Price/Label").GetComponent<Text>().text);
            Host.LooksScreen.Click("Canvas/BodyKits/Buy");
            Assert.Equal(20, SingletonMonoBehavior<PlayerProfile>.Instance.CurrentPlayerData.gold);
            Press(KeyCode.Escape);
            Assert.True(HasKit(SeenCar(), "Wheels/FL/Rims1"));

            // Loading scene 1 and reopening the main menu within the same run, without
            // Engine.Reset, must not give the gold back.
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
            Engine.Step(2);
            OpenMainMenu();
            Assert.Equal(20, SingletonMonoBehavior<PlayerProfile>.Instance.CurrentPlayerData.gold);
        }

        [Fact]
        public void RimsBoughtAfterChangingCarGoToTheNewCar()
        {
            // With 25000: back out, go left four items to the cars, buy and select the Viper for
            // all the money, then return to item 4 and buy Rim1 with gold. The rim index must be
            // saved under Viper and shown on the Viper.
            OpenLooks(4, 1, 25000);
            Press(KeyCode.Escape);
            for (int i = 0; i < 4; i++)
            {
                Press(KeyCode.LeftArrow);
            }
            Press(KeyCode.Return);
            Press(KeyCode.RightArrow);
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Press(KeyCode.Return);
            Browse(4);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            Host.LooksScreen.Click("Canvas/BodyKits/RimsPanel/Items/Rim1");
            Host.LooksScreen.Click("Canvas/BodyKits/Buy");
            Assert.Equal(1, SavesManager.GetInt("Viper_rims_unlocked_index", 0));
            Assert.Equal("Viper", SeenCar().GetComponent<CarManager>().carName);
            Assert.True(HasKit(SeenCar(), "Wheels/FL/Rims1"));
        }

        [Fact]
        public void ABoughtBodyKitShowsOnTheStandCarAndAfterARestart()
        {
            // BodyKit2 is bought with gold, leaving 10, and shows on the car both before and after
            // Back.
            OpenLooks(4, 0);
            Host.LooksScreen.Click("Canvas/BodyKits/BodyKitsPanel/Items/BodyKit2");
            Host.LooksScreen.Click("Canvas/BodyKits/Buy");
            Assert.Equal(10, SingletonMonoBehavior<PlayerProfile>.Instance.CurrentPlayerData.gold);
            Assert.True(HasKit(SeenCar(), "BodyKits/Kit2"));
            Press(KeyCode.Escape);
            Assert.True(HasKit(SeenCar(), "BodyKits/Kit2"));

            // Engine.Reset keeps this test's data folder, so the kit must come back from the saves
            // after a restart.
            Engine.Reset();
            OpenMainMenu();
            Assert.True(HasKit(SeenCar(), "BodyKits/Kit2"));
        }

        [Fact]
        public void AnUnboughtBodyKitPreviewIsGoneAfterBack()
        {
            // BodyKit2 is only previewed. Moving down and opening that entry hides the Buy button,
            // and Back must restore Kit0 and hide Kit2.
            OpenLooks(4, 0);
            Host.LooksScreen.Click("Canvas/BodyKits/BodyKitsPanel/Items/BodyKit2");
            Assert.True(HasKit(SeenCar(), "BodyKits/Kit2"));
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Assert.Null(GameObject.Find("Canvas/BodyKits/Buy"));
            Press(KeyCode.Escape);
            Assert.True(HasKit(SeenCar(), "BodyKits/Kit0"));
            Assert.False(HasKit(SeenCar(), "BodyKits/Kit2"));
        }

        [Fact]
        public void ABodyMenuMovesTheCameraToItsPosition()
        {
            // After 3 s in each menu, the Main Camera must be within 0.01 of that menu's spot: (0,
            // 1, -3) for body kits and (-3, 1.5, -4) for garage item 3, body paint.
            OpenLooks(4, 0);
            Engine.Wait(3f);
            Vector3 camera = GameObject.Find("Garage/Main Camera").transform.position;
            Assert.True(Vector3.Distance(camera, new Vector3(0f, 1f, -3f)) < 0.01f);
            Press(KeyCode.Escape);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Engine.Wait(3f);
            camera = GameObject.Find("Garage/Main Camera").transform.position;
            Assert.True(Vector3.Distance(camera, new Vector3(-3f, 1.5f, -4f)) < 0.01f);
        }
    }
}
