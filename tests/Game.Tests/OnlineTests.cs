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
        static void Press(KeyCode key)
        {
            Host.Commands.Hold(key, 0f);
        }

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
            return GameObject.Find("Canvas/Online/Rooms").transform.Cast<Transform>()
                .Select(row => string.Join("|", row.GetComponentsInChildren<Text>().Select(text => text.text))).ToArray();
        }

        static void AddRooms(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                Host.OnlineScreen.AddRoom("Room" + i, 3, 1, 4);
            }
        }

        [Fact]
        public void OpenOnlineConnectsWithTheSavedRegionListsRoomsAndBackDisconnects()
        {
            SavesManager.SetString("currentRegionString", "us");
            Host.OnlineScreen.AddRoom("Alpha", 3, 1, 4);
            Host.OnlineScreen.AddRoom("Beta", 4, 2, 3);
            MainMenu mainMenu = OpenOnline();
            Assert.Equal("us", PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion);
            Assert.Equal(new[] { "1.|Alpha|TRAINING 1|1/4", "2.|Beta|CIRCUIT 2|2/3" }, Rows());

            Press(KeyCode.Escape);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.True(mainMenu.gameObject.activeSelf);
        }

        [Fact]
        public void NineRoomsMakeTwoPagesTurnedByTheBumpers()
        {
            AddRooms(9);
            OpenOnline();
            Assert.Equal(8, Rows().Length);
            Press(KeyCode.B);
            Assert.Equal(new[] { "9.|Room9|TRAINING 1|1/4" }, Rows());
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
                Host.OnlineScreen.AddRoom("Room" + i, 3, 0, 4);
            }
            Press(KeyCode.C);
            Engine.Step(2);
            Assert.Equal(new[] { "Room1", "Room2", "Room3" }, Rows().Select(row => row.Split('|')[1]));
        }

        [Fact]
        public void AFullRoomIsRedAndCannotBeJoined()
        {
            Host.OnlineScreen.AddRoom("Full", 3, 2, 2);
            OpenOnline();
            Text players = GameObject.Find("Canvas/Online/Rooms").GetComponentsInChildren<Text>().Last();
            Assert.True(players.color.r > 0f && players.color.g == 0f && players.color.b == 0f);
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ChoosingARoomPublishesTheNextPlayerIndexJoinsAndLoadsTheTrack()
        {
            Host.OnlineScreen.AddRoom("Alpha", 3, 1, 4);
            OpenOnline();
            Press(KeyCode.Return);
            Engine.Step(2);
            Assert.True(PhotonNetwork.InRoom);
            Assert.Equal(2, PhotonNetwork.LocalPlayer.CustomProperties["playerIndexKey"]);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CreatingARoomSendsItsOptionsAndLoadsTheTrack()
        {
            OpenOnline();
            Press(KeyCode.Space);
            Host.OnlineScreen.Type("Mine");
            Press(KeyCode.DownArrow);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.DownArrow);
            Press(KeyCode.RightArrow);
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            Engine.Step();
            Assert.True(PhotonNetwork.InRoom);
            Assert.Equal(1, PhotonNetwork.LocalPlayer.CustomProperties["playerIndexKey"]);
            Engine.Wait(1.1f);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
        }
    }
}
