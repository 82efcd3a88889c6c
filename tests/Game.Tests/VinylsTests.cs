/*
 * Tests the garage's vinyl editor end to end by pressing keys, then reading the saved decal JSON,
 * the livery index, Canvas labels and the Decal components on cars. Seed writes groups straight
 * into saves before the menu opens, and Saved parses them back. Most tests therefore seed, open
 * the carousel with OpenVinyls, act, and compare the saves with what the stand's car or a freshly
 * spawned car shows. StartDecal continues from the carousel into placing a new decal, and NoErrors
 * scans the engine log for exceptions.
 */
using System.Linq;
using Knife.DeferredDecals;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class VinylsTests : GameTest
    {
        /// <summary>
        /// Save key for the JSON of every decal group; Seed writes it and Saved reads it back.
        /// </summary>
        const string Json = "Falcon_car_decal_json_data";
        /// <summary>
        /// Save key for the index of the group chosen as livery.
        /// </summary>
        const string Livery = "Falcon_car_current_decal_group_index_";

        /// <summary>
        /// Main menu → garage → its sixth item, the group carousel.
        /// </summary>
        static void OpenVinyls()
        {
            OpenMainMenu();
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            // Five right presses move from the first garage item to the sixth. One extra engine
            // step runs after the Return, before any test asserts.
            Press(KeyCode.RightArrow, 5);
            Press(KeyCode.Return);
            Engine.Step();
        }

        /// <summary>
        /// From the carousel's create tile: category 0, design 0, then the side; the decal is being placed.
        /// </summary>
        static void StartDecal(int side)
        {
            // The right presses count sides from 0, so side 2 takes two presses and side 0 none.
            Press(KeyCode.Return, 3);
            Press(KeyCode.RightArrow, side);
            Press(KeyCode.Return);
        }

        /// <summary>
        /// Saves one group a side list, each decal on its side at a distinct height.
        /// </summary>
        static void Seed(params int[][] groups)
        {
            CarDecalArrayGroup saved = new CarDecalArrayGroup { carDecalGroupArray = new System.Collections.Generic.List<DecalSaveObject>() };
            foreach (int[] sides in groups)
            {
                DecalSaveObject group = new DecalSaveObject();
                foreach (int side in sides)
                {
                    // A height of 0.1 * side keeps decals apart and checkable: side 4 sits at y
                    // 0.4, side 0 at y 0. Tiling starts unflipped at (1, 1).
                    group.decalObjectsList.Add(new DecalSaveArayObject { sideIndex = side, position = new Vector3(0, 0.1f * side, 0), scale = Vector3.one, color = Color.white, tiling = new Vector2(1f, 1f) });
                }
                saved.carDecalGroupArray.Add(group);
            }
            // Overwrites whatever was saved under Json, so a seeded test starts from exactly these
            // groups.
            SavesManager.SetString(Json, JsonUtility.ToJson(saved));
        }

        static CarDecalArrayGroup Saved()
        {
            // Falls back to SavesManager's empty-decal default when the key is absent.
            return JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(Json, SavesManager.SavesDataKeys.EmptyDecalStringData));
        }

        static Decal[] Decals(GameObject car)
        {
            // Unity's parameterless GetComponentsInChildren skips inactive objects, so only active
            // decals are counted.
            return car.GetComponentsInChildren<Decal>();
        }

        static GameObject SpawnCar()
        {
            // Builds a fresh car from the first prefab, apart from the garage stand's car, to see
            // what it restores from saves. One engine step runs before it is returned.
            GameObject car = Object.Instantiate(Host.Cars.Prefabs[0]);
            Engine.Step();
            return car;
        }

        static string Text(string path)
        {
            // Paths are relative to Canvas; for example, "Vinyls/Count" finds Canvas/Vinyls/Count.
            return GameObject.Find("Canvas/" + path).GetComponent<Text>().text;
        }

        static bool NoErrors()
        {
            // Any logged line containing "Exception" makes this return false.
            return !Engine.LogLines.Any(l => l.Contains("Exception"));
        }

        [Fact]
        public void DecalSetOnASideIsSavedAndRestoredOnANewCar()
        {
            OpenVinyls();
            // Places a decal on side 2. The holds and presses that follow must together leave it
            // moved, enlarged, flipped and coloured, and the final presses leave editing with the
            // group saved.
            StartDecal(2);
            Host.Commands.Hold(KeyCode.UpArrow, 0.5f);
            Host.Commands.Hold(KeyCode.B, 0.5f);
            Host.Commands.Hold(KeyCode.M, 0.5f);
            Press(KeyCode.X);
            Press(KeyCode.C);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Press(KeyCode.Return);

            // The nested Assert.Single calls require exactly one saved group holding exactly one
            // decal.
            DecalSaveArayObject saved = Assert.Single(Assert.Single(Saved().carDecalGroupArray).decalObjectsList);
            Assert.Equal(2, saved.sideIndex);
            Assert.True(saved.position.x > 0.1f && saved.scale.x > 1.1f && saved.tiling.x == -1f);
            // One right step in the colour grid gives (1/9, 8/9, 0), and two give (2/9, 7/9, 0) in
            // ColourGridBackRestoresTheStartColour, so each step moves 1/9 from green to red.
            Assert.Equal(new Color(1 / 9f, 8 / 9f, 0), saved.color);

            Decal restored = Assert.Single(Decals(SpawnCar()));
            // The decal's parent is the box that carries position and scale. The box's parent is
            // the side, named Top for side 2.
            Transform box = restored.transform.parent;
            Assert.Equal("Top", box.parent.name);
            Assert.Equal(saved.position, box.localPosition);
            Assert.Equal(saved.scale, box.localScale);
            Assert.Equal(Quaternion.Euler(saved.rotation).eulerAngles, restored.transform.localRotation.eulerAngles);
            Assert.Equal(saved.color, restored.InstancedColor);
            Assert.Equal(new Vector2(-1f, 1f), restored.UVTiling);
        }

        [Fact]
        public void ChoosingAGroupPreviewsItAndSetsTheLivery()
        {
            // Group 0 holds one decal on side 0 and group 1 holds two on sides 1 and 3, so the
            // decal count shows which group is previewed.
            Seed(new[] { 0 }, new[] { 1, 3 });
            OpenVinyls();
            Assert.Equal("2/50", Text("Vinyls/Count"));
            Assert.Single(Decals(Host.GarageScreen.Stand.getCurrentCarObject()));

            Press(KeyCode.RightArrow);
            Assert.Equal(2, Decals(Host.GarageScreen.Stand.getCurrentCarObject()).Length);
            Press(KeyCode.Return);
            // Livery stores the chosen group's index, 1 here, and choosing also closes the Vinyls
            // panel.
            Assert.Equal(1, SavesManager.GetInt(Livery, 0));
            Assert.False(GameObject.Find("Canvas/Vinyls"));
            Assert.Equal(2, Decals(SpawnCar()).Length);
        }

        [Fact]
        public void WalkingBackFromARestoredGroupShowsTheFirstTile()
        {
            // Nine one-decal groups with livery 4 open the carousel on the fifth group. Four left
            // presses must then show the first tile as active.
            Seed(Enumerable.Repeat(new[] { 0 }, 9).ToArray());
            SavesManager.SetInt(Livery, 4);
            OpenVinyls();
            Press(KeyCode.LeftArrow, 4);
            Assert.True(GameObject.Find("Canvas/Vinyls/Items").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void DeletingTheLastDecalRemovesTheGroupAndTheCarStillStarts()
        {
            Seed(new[] { 0 }, new[] { 4 });
            SavesManager.SetInt(Livery, 1);
            OpenVinyls();
            // Space opens the chosen group, group 1 with its single decal on side 4, and holding C
            // deletes that decal.
            Press(KeyCode.Space);
            Host.Commands.Hold(KeyCode.C, 1f);

            Assert.Single(Saved().carDecalGroupArray);
            // With a default of 1, reading 0 proves the livery index was rewritten after its group
            // was removed.
            Assert.Equal(0, SavesManager.GetInt(Livery, 1));
            Assert.Equal("1/50", Text("Vinyls/Count"));
            Assert.Single(Decals(SpawnCar()));
            Assert.True(NoErrors());
        }

        [Fact]
        public void DeletingTheFifthDecalKeepsTheListInPlace()
        {
            // Five decals on sides 0 to 4; four right presses select the fifth and last one.
            Seed(new[] { 0, 1, 2, 3, 4 });
            OpenVinyls();
            Press(KeyCode.Space);
            Press(KeyCode.RightArrow, 4);
            Host.Commands.Hold(KeyCode.C, 1f);
            // An anchored x of 0 on the first item is the check that the list stayed in place
            // after the deletion.
            Assert.Equal(0f, GameObject.Find("Canvas/VinylsEdit/DecalItems/Items").transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x);
        }

        [Fact]
        public void ModifiedDecalMovesOnItsOwnSide()
        {
            Seed(new[] { 2 });
            OpenVinyls();
            Press(KeyCode.Space);
            // Return starts modifying the single seeded decal, which sits on side 2 at y 0.2.
            Press(KeyCode.Return);
            Host.Commands.Hold(KeyCode.UpArrow, 0.5f);
            Press(KeyCode.Return);
            Press(KeyCode.Escape);

            DecalSaveArayObject saved = Saved().carDecalGroupArray[0].decalObjectsList.Single();
            Assert.True(saved.position.x > 0.1f);
            // y must stay 0.2 to four places while x grows, so the held key moved the decal only
            // along x.
            Assert.Equal(0.2f, saved.position.y, 4);
        }

        [Fact]
        public void AMirrorSetTwiceAndTurnedOffWhileModifyingIsNotSaved()
        {
            Seed(new[] { 0 });
            OpenVinyls();
            Press(KeyCode.Space);
            Press(KeyCode.Return);
            // T sets a mirror, and T is pressed again before the final Return. The saved group
            // must still hold only the original decal.
            Press(KeyCode.T);
            Press(KeyCode.Return, 2);
            Press(KeyCode.T);
            Press(KeyCode.Return);
            Press(KeyCode.Escape);
            Assert.Single(Saved().carDecalGroupArray[0].decalObjectsList);
            Assert.True(NoErrors());
        }

        [Fact]
        public void AMirrorCancelledWhileModifyingLeavesTheCar()
        {
            Seed(new[] { 0 });
            OpenVinyls();
            Press(KeyCode.Space);
            Press(KeyCode.Return);
            Press(KeyCode.T);
            // Escape right after T must leave the stand's car with only the original decal.
            Press(KeyCode.Escape);
            Assert.Single(Decals(Host.GarageScreen.Stand.getCurrentCarObject()));
        }

        [Fact]
        public void RotationCounterWrapsAfterAFullTurn()
        {
            OpenVinyls();
            StartDecal(0);
            // Holding B for 12.5 seconds must push the rotation counter past a full turn, so a
            // stored value below 1 shows it wrapped.
            Host.Commands.Hold(KeyCode.B, 12.5f);
            Press(KeyCode.Return);
            Assert.True(Saved().carDecalGroupArray[0].decalObjectsList[0].rotationDirectionCounter < 1f);
        }

        [Fact]
        public void ColourGridBackRestoresTheStartColour()
        {
            OpenVinyls();
            StartDecal(0);
            // The decal is taken before the colour changes so the same object can be checked after
            // Escape.
            Decal decal = Decals(Host.GarageScreen.Stand.getCurrentCarObject()).Single();
            Press(KeyCode.C);
            Press(KeyCode.RightArrow, 2);
            Assert.Equal(new Color(2 / 9f, 7 / 9f, 0), decal.InstancedColor);

            // Escape leaves the grid and must put back the starting white. Return then saves that
            // white.
            Press(KeyCode.Escape);
            Assert.Equal(Color.white, decal.InstancedColor);
            Assert.NotNull(decal);
            Press(KeyCode.Return);
            Assert.Equal(Color.white, Saved().carDecalGroupArray[0].decalObjectsList[0].color);
        }

        [Fact]
        public void CarWithNoSavedDecalsStartsWithNoGroup()
        {
            OpenVinyls();
            // With no saved groups, the count reads 0/50 and the stand's car carries no decals.
            Assert.Equal("0/50", Text("Vinyls/Count"));
            Assert.Empty(Decals(Host.GarageScreen.Stand.getCurrentCarObject()));
            Assert.True(NoErrors());
        }

        [Fact]
        public void GroupWithTwoDecalsRoundTripsThroughJson()
        {
            // No UI is involved: this checks that Seed's data survives JsonUtility, including list
            // order and the y of 0.4 for side 4.
            Seed(new[] { 2, 4 });
            DecalSaveObject group = Assert.Single(Saved().carDecalGroupArray);
            Assert.Equal(new[] { 2, 4 }, group.decalObjectsList.Select(d => d.sideIndex));
            Assert.Equal(new Vector3(0, 0.4f, 0), group.decalObjectsList[1].position);
            Assert.Equal(new Vector2(1f, 1f), group.decalObjectsList[1].tiling);
        }

        [Fact]
        public void MirrorDecalIsPlacedOnTheOppositeSide()
        {
            OpenVinyls();
            StartDecal(0);
            Press(KeyCode.T);
            // After T and Return, two decals are saved: the original on side 0 and its mirror on
            // side 1, with x negated and tiling x flipped to -1.
            Press(KeyCode.Return);

            DecalSaveArayObject[] saved = Saved().carDecalGroupArray[0].decalObjectsList.ToArray();
            Assert.Equal(new[] { 0, 1 }, saved.Select(d => d.sideIndex));
            Assert.Equal(-saved[0].position.x, saved[1].position.x);
            Assert.Equal(-1f, saved[1].tiling.x);
        }

        [Fact]
        public void FiftyGroupsShowTheLimitAndNoCreateTile()
        {
            // Fifty groups reach the 50 limit. Moving left must land on a tile whose button reads
            // SELECT.
            Seed(Enumerable.Repeat(new[] { 0 }, 50).ToArray());
            OpenVinyls();
            Assert.Equal("50/50", Text("Vinyls/Count"));
            Press(KeyCode.LeftArrow);
            Assert.Equal("SELECT", Text("Vinyls/ChooseButton"));
        }

        [Fact]
        public void AGroupOfFiftyDecalsEditsItsFiftiethAndOffersNoAdd()
        {
            // new int[50] gives one group of fifty decals, all on side 0 at y 0.
            Seed(new int[50]);
            OpenVinyls();
            Press(KeyCode.Space);
            // 49 right presses reach the fiftieth decal, whose button must read EDIT; opening it
            // must show the ControlPanel.
            Press(KeyCode.RightArrow, 49);
            Assert.Equal("EDIT", Text("VinylsEdit/ChooseButton"));
            Press(KeyCode.Return);
            Engine.Step();
            Assert.NotNull(GameObject.Find("Canvas/VinylsEdit/ControlPanel"));
        }
    }
}
