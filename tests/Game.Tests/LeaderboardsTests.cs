/*
 * Checks the leaderboard view on the track list against scores kept in steam_stats.json in this
 * test's data folder. Those scores come either from a finished race or an upload call, or are
 * written directly by Boards. Boards builds the JSON for the listed tracks and resets the engine
 * so the next run reads it; OpenTrackList and ShowBoard then bring a board up with key presses.
 * Rows are counted as SteamLeaderboardEntry objects, so closing a board must leave none behind.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardsTests : GameTest
    {
        /// <summary>
        /// The local user's Steam name, which the board shows for the row holding the local Steam
        /// ID.
        /// </summary>
        static readonly string Me = SteamFriends.GetPersonaName();

        /// <summary>
        /// Puts counts[t] scores on listed track t's board: player i scores 100 i; the local user is player 7.
        /// </summary>
        void Boards(params int[] counts)
        {
            // For Boards(10), track 0's board gets P1 to P10 scoring 100 to 1000, and entry 7 gets
            // the local Steam ID.
            string boards = string.Join(",", counts.Select((count, track) => "{\"Name\":\"" +
                DKSteamUtils.leaderboards[Host.Tracks.Listed[track].leaderBoardIndex] + "\",\"Entries\":[" +
                string.Join(",", Enumerable.Range(1, count).Select(i => "{\"SteamId\":" +
                    (i == 7 ? SteamUser.GetSteamID().m_SteamID : (ulong)i) + ",\"Name\":\"P" + i + "\",\"Score\":" + 100 * i + "}")) + "]}"));
            Directory.CreateDirectory(dataDir);
            File.WriteAllText(Path.Combine(dataDir, "steam_stats.json"), "{\"Leaderboards\":[" + boards + "]}");
            // The reset makes the next run load the file just written.
            Engine.Reset();
        }

        static TrackSelection OpenTrackList()
        {
            OpenMainMenu();
            // Two Returns from the main menu reach the track list that PlayScreen exposes.
            Host.Commands.Hold(KeyCode.Return, 0f);
            Host.Commands.Hold(KeyCode.Return, 0f);
            return Host.PlayScreen.TrackList;
        }

        /// <summary>
        /// The handbrake on the track list: the board is found, then downloaded, a frame each.
        /// </summary>
        static void ShowBoard()
        {
            Host.Commands.Hold(KeyCode.Space, 0f);
            Engine.Step();
        }

        static Text[] Names()
        {
            return Object.FindObjectsOfType<SteamLeaderboardEntry>().Select(e => e.transform.Find("Name").GetComponent<Text>()).ToArray();
        }

        [Fact]
        public void AFinishedRaceIsOnItsTracksBoardInTheNextRun()
        {
            // Track 0 is cut to 5 s, so the race ends within the waits; its final score text is
            // captured before the reset.
            Host.Tracks.Listed[0].levelDuration = 5f;
            SceneManager.LoadScene(Host.Tracks.Listed[0].levelBuildIndex);
            Engine.Step();
            Engine.Wait(3.1f);
            Host.RaceScene.Drive(20f, 40f, 1f);
            Engine.Wait(5f);
            string score = GameObject.Find("FinalScore").GetComponent<Text>().text;
            // After a restart, the only row on that board must be the local user with that same
            // score.
            Engine.Reset();
            OpenTrackList();
            ShowBoard();
            SteamLeaderboardEntry row = Object.FindObjectOfType<SteamLeaderboardEntry>();
            Assert.Equal(Me, row.transform.Find("Name").GetComponent<Text>().text);
            Assert.Equal(score, row.transform.Find("Score").GetComponent<Text>().text);
        }

        [Fact]
        public void BoardShowsEightAPageInRankOrderWithTheLocalRowHighlighted()
        {
            // Ten entries sorted high to low: page one is P10 down to P3, with the local P7 fourth
            // and drawn in (1, 0.8, 0).
            Boards(10);
            TrackSelection trackList = OpenTrackList();
            ShowBoard();
            Text[] names = Names();
            Assert.Equal(new[] { "P10", "P9", "P8", Me, "P6", "P5", "P4", "P3" }, names.Select(t => t.text));
            Assert.Equal(new Color(1f, 0.8f, 0f), names[3].color);
            Assert.NotEqual(names[3].color, names[0].color);
            // Space pages on to P2 and P1, and C returns to a full page. Escape goes back to the
            // track list and removes every row, and reopening starts again at page one.
            Host.Commands.Hold(KeyCode.Space, 0f);
            Assert.Equal(new[] { "P2", "P1" }, Names().Select(t => t.text));
            Host.Commands.Hold(KeyCode.C, 0f);
            Assert.Equal(8, Names().Length);
            Host.Commands.Hold(KeyCode.Escape, 0f);
            Assert.True(trackList.gameObject.activeSelf);
            Assert.Empty(Names());
            ShowBoard();
            Assert.Equal("P10", Names()[0].text);
        }

        [Fact]
        public void KeepBestKeepsTheHigherScore()
        {
            // Board 0 gets 500, then 300. Only the higher score is kept in the file, yet both
            // uploads log LeaderboardScoreUploaded.
            SteamScoreUploader.getInstance().uploadScoreToSteam(0, 500);
            Engine.Step(2);
            SteamScoreUploader.getInstance().uploadScoreToSteam(0, 300);
            Engine.Step(2);
            string stats = File.ReadAllText(Path.Combine(dataDir, "steam_stats.json"));
            Assert.Contains("\"Score\": 500", stats);
            Assert.DoesNotContain("\"Score\": 300", stats);
            Assert.Equal(2, Engine.LogLines.FindAll(l => l.Contains("LeaderboardScoreUploaded")).Count);
        }

        [Fact]
        public void ABoardWithFewEntriesDoesNotShrinkTheNextBoardsPage()
        {
            // Track 0 has 3 entries and track 1 has 10; opening the short board first must not cap
            // the next board's page at 3.
            Boards(3, 10);
            OpenTrackList();
            ShowBoard();
            Assert.Equal(3, Names().Length);
            Host.Commands.Hold(KeyCode.Escape, 0f);
            Host.Commands.Hold(KeyCode.RightArrow, 0f);
            ShowBoard();
            Assert.Equal(8, Names().Length);
        }

        [Fact]
        public void AOnePageBoardAfterALongerOneShowsNoNextButton()
        {
            // In the reverse order, the 3-entry board shown after a 10-entry one must list 3 rows
            // and hide its Next button.
            Boards(10, 3);
            OpenTrackList();
            ShowBoard();
            Host.Commands.Hold(KeyCode.Escape, 0f);
            Host.Commands.Hold(KeyCode.RightArrow, 0f);
            ShowBoard();
            Assert.Equal(3, Names().Length);
            Assert.False(Object.FindObjectOfType<LeaderboardsMenu>().transform.Find("Next").gameObject.activeSelf);
        }
    }
}
