using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardsTests : GameTest
    {
        string Stats()
        {
            return File.ReadAllText(Path.Combine(dataDir, "steam_stats.json"));
        }

        [Fact]
        public void KeepBestKeepsTheHigherScore()
        {
            SteamScoreUploader.getInstance().uploadScoreToSteam(0, 500);
            Engine.Step(2);
            SteamScoreUploader.getInstance().uploadScoreToSteam(0, 300);
            Engine.Step(2);
            Assert.Contains("\"Score\": 500", Stats());
            Assert.DoesNotContain("\"Score\": 300", Stats());
            Assert.Equal(2, Engine.LogLines.FindAll(l => l.Contains("LeaderboardScoreUploaded")).Count);
        }
    }
}
