/*
 * Tests the online room browser and online races against a host that fakes Photon rooms:
 * Host.OnlineScreen.AddRoom puts a room in the list, and adding a name again changes that room.
 * OpenOnline is the shared entry, and Rows reads the list back as text so tests can compare whole
 * rows. The refresh tests hold C for a single frame so that a choice, a page turn or a room change
 * lands before the new list arrives. JoinAndRace carries a join through TrackLoader into the race,
 * where Host.Commands plays another player.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OnlineTests : GameTest
    {
        /// <summary>
        /// Main-menu item 1, then the frames that connect and join the lobby.
        /// </summary>
        static MainMenu OpenOnline()
        {
            MainMenu mainMenu = OpenMainMenu();
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Engine.Step(2);
            return mainMenu;
        }

        /// <summary>
        /// Each row's texts: number, name, track, players.
        /// </summary>
        static string[] Rows()
        {
            // Children of Rooms are read in hierarchy order, and each row's Text components are
            // joined with "|" in child order, e.g. "1.|Alpha|NORMANDY, FRANCE|1/4";
            // GetComponentsInChildren skips inactive objects by default.
            return GameObject.Find("Canvas/Online/Rooms").transform.Cast<Transform>()
                .Select(row => string.Join("|", row.GetComponentsInChildren<Text>().Select(text => text.text))).ToArray();
        }

        static void AddRooms(int count)
        {
            // Names run Room1 to RoomN, each on track 3 with 1 of 4 players, so the ninth row
            // reads "9.|Room9|NORMANDY, FRANCE|1/4".
            for (int i = 1; i <= count; i++)
            {
                Host.OnlineScreen.AddRoom("Room" + i, 3, 1, 4);
            }
        }

        [Fact]
        public void OpenOnlineConnectsWithTheSavedRegionListsRoomsAndBackDisconnects()
        {
            // AddRoom's arguments show up as name, track, players and cap: track 3 lists as
            // NORMANDY, FRANCE, track 4 as ICELAND, and 2 of 3 as 2/3. The region is saved before
            // OpenOnline and is expected in FixedRegion afterwards.
            SavesManager.SetString("currentRegionString", "us");
            Host.OnlineScreen.AddRoom("Alpha", 3, 1, 4);
            Host.OnlineScreen.AddRoom("Beta", 4, 2, 3);
            MainMenu mainMenu = OpenOnline();
            Assert.Equal("us", PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion);
            Assert.Equal(new[] { "1.|Alpha|NORMANDY, FRANCE|1/4", "2.|Beta|ICELAND|2/3" }, Rows());

            // Escape from the list both disconnects and reactivates the main menu object.
            Press(KeyCode.Escape);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.True(mainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void NineRoomsMakeTwoPagesTurnedByTheBumpers()
        {
            AddRooms(9);
            OpenOnline();
            // Eight rows fit a page, so the ninth room alone fills page two and keeps its number
            // 9; B turns forward, a second B on the last page stays put, and V turns back.
            Assert.Equal(8, Rows().Length);
            Press(KeyCode.B);
            Assert.Equal(new[] { "9.|Room9|NORMANDY, FRANCE|1/4" }, Rows());
            Press(KeyCode.B);
            Assert.Single(Rows());
            Press(KeyCode.V);
            Assert.Equal(8, Rows().Length);
        }

        [Fact]
        public void RefreshOnPageTwoWithThreeRoomsLeftShowsPageOne()
        {
            AddRooms(9);
            OpenOnline();
            Press(KeyCode.B);
            for (int i = 4; i <= 9; i++)
            {
                // Adding Room4 to Room9 again with 0 players takes them out of the next list,
                // leaving three rooms; at eight a page those fit page one, so the view falls back
                // there and the Prev button is gone.
                Host.OnlineScreen.AddRoom("Room" + i, 3, 0, 4);
            }
            Press(KeyCode.C);
            Engine.Step(2);
            Assert.Equal(new[] { "Room1", "Room2", "Room3" }, Rows().Select(row => row.Split('|')[1]));
            Assert.Null(GameObject.Find("Canvas/Online/Buttons/Prev"));
        }

        /// <summary>
        /// Refresh (C) for one frame; the new list has not arrived yet.
        /// </summary>
        static void StartRefresh()
        {
            // The release is not followed by a step, so the caller's next Press is handled in the
            // gap before the refreshed list arrives, which the next three tests depend on.
            Engine.SetKey(KeyCode.C, true);
            Engine.Step();
            Engine.SetKey(KeyCode.C, false);
        }

        [Fact]
        public void ChoosingBeforeTheRefreshedListArrivesDoesNothing()
        {
            AddRooms(3);
            OpenOnline();
            StartRefresh();
            // Return in the gap must neither throw nor join; after two more frames the refreshed
            // list shows the same three rooms.
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.DoesNotContain(Engine.LogLines, line => line.Contains("Exception"));
            Assert.False(PhotonNetwork.InRoom);
            Assert.Equal(3, Rows().Length);
        }

        [Fact]
        public void TurningThePageBeforeTheRefreshedListArrivesDoesNothing()
        {
            AddRooms(9);
            OpenOnline();
            StartRefresh();
            // B in the gap is ignored: once the list arrives the view is still on page one with
            // eight rows.
            Press(KeyCode.B);
            Engine.Step(2);
            Assert.DoesNotContain(Engine.LogLines, line => line.Contains("Exception"));
            Assert.Equal(8, Rows().Length);
        }

        [Fact]
        public void ARoomClosingAsTheListIsRefreshedLeavesTheOthersListed()
        {
            AddRooms(3);
            OpenOnline();
            StartRefresh();
            // Room2 is added again with 0 players between the refresh request and its reply; it
            // drops out while Room1 and Room3 keep their order.
            Host.OnlineScreen.AddRoom("Room2", 3, 0, 4);
            Engine.Step(2);
            Assert.Equal(new[] { "Room1", "Room3" }, Rows().Select(row => row.Split('|')[1]));
        }

        [Fact]
        public void EightRoomsMakeOnePage()
        {
            AddRooms(8);
            OpenOnline();
            // Exactly eight rooms is the boundary: B has no second page to turn to.
            Press(KeyCode.B);
            Assert.Equal(8, Rows().Length);
        }

        [Fact]
        public void AFullRoomIsRedAndCannotBeJoined()
        {
            Host.OnlineScreen.AddRoom("Full", 3, 2, 2);
            OpenOnline();
            // The last Text under Rooms is the players count of the only row, since each row's
            // texts run number, name, track, players; a full room must show it pure red.
            Text players = GameObject.Find("Canvas/Online/Rooms").GetComponentsInChildren<Text>().Last();
            Assert.True(players.color.r > 0f && players.color.g == 0f && players.color.b == 0f);
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ChoosingARoomWithNoTrackKeepsTheListWorking()
        {
            // Added straight through PhotonNetwork with an empty property table, so the room
            // carries no track; after trying to join it, Escape must still return to the menu.
            PhotonNetwork.AddRemoteRoom("Odd", new ExitGames.Client.Photon.Hashtable(), 1, 4);
            MainMenu mainMenu = OpenOnline();
            Press(KeyCode.Return);
            Engine.Step(2);
            Press(KeyCode.Escape);
            Assert.True(mainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void ChoosingARoomThatFilledSinceTheListLoadedKeepsTheListWorking()
        {
            Host.OnlineScreen.AddRoom("Alpha", 3, 1, 4);
            MainMenu mainMenu = OpenOnline();
            // Adding Alpha again as 4/4 fills it after the list loaded, so the join is refused;
            // the Loading object must be gone and Escape must still work.
            Host.OnlineScreen.AddRoom("Alpha", 3, 4, 4);
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Null(GameObject.Find("Canvas/Online/Loading"));
            Press(KeyCode.Escape);
            Assert.True(mainMenu.gameObject.activeSelf);
        }

        /// <summary>
        /// Joins another player's room on the first circuit (build index 2) and waits for its race.
        /// </summary>
        static void JoinAndRace()
        {
            Host.OnlineScreen.AddRoom("Alpha", 2, 1, 4);
            OpenOnline();
            Press(KeyCode.Return);
            // Two frames after Return reach TrackLoader; the 2.1 s wait lets it load the room's
            // track.
            Engine.Step(2);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
            Engine.Wait(2.1f);
        }

        [Fact]
        public void ChoosingARoomPublishesTheNextPlayerIndexJoinsAndLoadsTheTrack()
        {
            JoinAndRace();
            Assert.True(PhotonNetwork.InRoom);
            // Alpha already has one player, so the joiner publishes index 2; a room's creator
            // publishes 1, as CreatingARoomSendsItsOptionsAndLoadsTheTrack checks.
            Assert.Equal(2, PhotonNetwork.LocalPlayer.CustomProperties["playerIndexKey"]);
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void AnOnlineRaceHidesTheTimerKeepsTimeRunningInPauseAndTheMenuLeavesTheRoom()
        {
            JoinAndRace();
            // Index 2 spawns at Spawn1, while index 1 (a creator, or the remote "player 1" below)
            // spawns at Spawn0. Pausing online leaves timeScale at 1, unlike the offline pause in
            // RaceTests, and the two Down/Return pairs walk the pause menu to the exit that leaves
            // the room and disconnects.
            Assert.Equal(GameObject.Find("SpawnPoints/Spawn1").transform.position, Host.RaceScene.PlayerCar.transform.position);
            Assert.Null(GameObject.Find("TimePanel"));
            Assert.Null(GameObject.Find("SoloBanner"));
            Press(KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Engine.Step();
            Assert.False(PhotonNetwork.InRoom);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AnotherPlayerTakesTheirLookAndFollowsTheInputsTheySend()
        {
            JoinAndRace();
            // Host.Commands writes its output to TextWriter.Null, so only scene changes are
            // checked. The player command shows up as spawn index 1 (Spawn0), the name Rival on
            // the billboard, #00FF00 as body colour (0, 1, 0) and the Rims1 object active.
            Host.Commands commands = new Host.Commands(System.IO.TextWriter.Null);
            commands.Run("player 1 Viper Rival #00FF00 1");
            GameObject car = GameObject.Find("Viper(Clone)");
            Assert.Equal(GameObject.Find("SpawnPoints/Spawn0").transform.position, car.transform.position);
            Assert.Equal("Rival", car.transform.Find("NameBillboard").GetComponent<TMPro.TextMeshPro>().text);
            Assert.Equal(new Color(0f, 1f, 0f), car.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].GetColor("_Color"));
            Assert.True(car.transform.Find("Wheels/FL/Rims1").gameObject.activeSelf);

            // The first input value lands in gasInput and the third in steerInput; the last is
            // engine RPM, as the next test shows with 7000.
            commands.Run("inputs Rival 1 0 -0.5 3000");
            RCC_CarControllerV3 controller = car.GetComponent<RCC_CarControllerV3>();
            Assert.Equal(1f, controller.gasInput);
            Assert.Equal(-0.5f, controller.steerInput);

            // Our own car keeps its own steering: only copies that are not ours follow received values.
            Engine.Wait(1f);
            Engine.SetKey(KeyCode.A, true);
            Engine.Step(2);
            Assert.Equal(1f, System.Math.Abs(Host.RaceScene.PlayerCar.steerInput));
        }

        [Fact]
        public void AnotherPlayersEngineRpmReachesWhatTheySendWithinASecond()
        {
            JoinAndRace();
            Host.Commands commands = new Host.Commands(System.IO.TextWriter.Null);
            commands.Run("player 1 Viper Rival #00FF00 1");
            commands.Run("inputs Rival 0 0 0 7000");
            // Half a second is enough for the remote car's engineRPM to equal the sent 7000
            // exactly.
            Engine.Wait(0.5f);
            Assert.Equal(7000f, GameObject.Find("Viper(Clone)").GetComponent<RCC_CarControllerV3>().engineRPM);
        }

        [Fact]
        public void CreatingARoomSendsItsOptionsAndLoadsTheTrack()
        {
            OpenOnline();
            // Space opens the create form and Type fills the name; the Left and Right presses
            // leave the players row at "< 4 >" and the room on the track that loads as build index
            // 2.
            Press(KeyCode.Space);
            Host.OnlineScreen.Type("Mine");
            Press(KeyCode.DownArrow);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.DownArrow);
            Press(KeyCode.RightArrow);
            Assert.Equal("< 4 >", GameObject.Find("Canvas/Online/CreateRoom/Players/Value").GetComponent<Text>().text);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Engine.Step();
            Assert.True(PhotonNetwork.InRoom);
            // As the only player the creator publishes index 1, spawns at Spawn0 and owns its
            // car's PhotonView; TrackLoader appears after 1.1 s and the track after 2.1 s more.
            Assert.Equal(1, PhotonNetwork.LocalPlayer.CustomProperties["playerIndexKey"]);
            Engine.Wait(1.1f);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
            Engine.Wait(2.1f);
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            RCC_CarControllerV3 car = Host.RaceScene.PlayerCar;
            Assert.True(car.GetComponent<PhotonView>().IsMine);
            Assert.Equal(GameObject.Find("SpawnPoints/Spawn0").transform.position, car.transform.position);
        }

        [Fact]
        public void CreatingARoomWithATakenNameKeepsTheListWorking()
        {
            Host.OnlineScreen.AddRoom("Mine", 3, 1, 4);
            MainMenu mainMenu = OpenOnline();
            Press(KeyCode.Space);
            Host.OnlineScreen.Type("Mine");
            // Three Down presses move from the name to the create action; with the name taken the
            // create fails, the Loading object is removed, and two Escapes close the form and then
            // the list.
            Press(KeyCode.DownArrow, 3);
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Null(GameObject.Find("Canvas/Online/Loading"));
            Press(KeyCode.Escape);
            Press(KeyCode.Escape);
            Assert.True(mainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void ADynoOffsetSavedInTheGarageIsPublishedWhenJoining()
        {
            Host.OnlineScreen.AddRoom("Alpha", 3, 1, 4);
            // In garage 2, two Down presses reach the row that Right raises for 0.25 s and Return
            // saves; the saved offset is read at that point, before leaving for the online list
            // and joining Alpha, so the published onlineFrontOffsetKey has to match it.
            OpenGarage(2);
            Press(KeyCode.DownArrow);
            Press(KeyCode.DownArrow);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Press(KeyCode.Return);
            float offset = SavesManager.GetFloat("Falcon_front_suspension_offset", 0f);
            Press(KeyCode.Escape);
            Press(KeyCode.Escape);
            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
            Engine.Step(2);
            Press(KeyCode.Return);
            Assert.True(PhotonNetwork.InRoom);
            Assert.Equal(offset, PhotonNetwork.LocalPlayer.CustomProperties["onlineFrontOffsetKey"]);
        }
    }
}
