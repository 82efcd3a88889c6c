/*
 * Checks SavesManager values across Engine.Reset, the wallet's floor at zero, and ClearAll.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SavesTests : GameTest
    {
        [Fact]
        public void MissingKeyGivesDefaultAndStoresIt()
        {
            // A first read of a missing key returns its default and stores it, so after Reset the
            // same keys keep those values even when read with other defaults.
            Assert.Equal(7, SavesManager.GetInt("laps", 7));
            Assert.Equal(0.5f, SavesManager.GetFloat("sfx", 0.5f));
            Assert.Equal("eu", SavesManager.GetString("currentRegionString", "eu"));

            Engine.Reset();

            Assert.Equal(7, SavesManager.GetInt("laps", 1));
            Assert.Equal(0.5f, SavesManager.GetFloat("sfx", 1f));
            Assert.Equal("eu", SavesManager.GetString("currentRegionString", "us"));
        }

        [Fact]
        public void MoneyIsSavedAndNeverDropsBelowZero()
        {
            Assert.Equal(0, SavesManager.GetInt("money", 0));
            DriftKingPlayer wallet = Singleton<DriftKingPlayer>.Instance;
            // Subtracting int.MaxValue from an empty wallet stays at 0; 500 − 300 saves 200, and
            // 200 − 300 floors at 0 and saves 0.
            wallet.updateMoney(int.MaxValue, false);
            Assert.Equal(0, wallet.Money);

            wallet.updateMoney(500, true);
            wallet.updateMoney(300, false);
            Engine.Reset();
            Assert.Equal(200, SavesManager.GetInt("money", 0));

            wallet.updateMoney(300, false);
            Assert.Equal(0, wallet.Money);
            Engine.Reset();
            Assert.Equal(0, SavesManager.GetInt("money", -1));
        }

        [Fact]
        public void ClearAllForgetsWhatTheSaveFileHolds()
        {
            SavesManager.SetInt("money", 500);
            SavesManager.SetString("currentRegionString", "us");
            // After ClearAll the money key is missing again, and after Reset the region falls back
            // to the default passed in.
            SavesManager.ClearAll();
            Assert.Equal(-1, SavesManager.GetInt("money", -1));

            Engine.Reset();
            Assert.Equal("eu", SavesManager.GetString("currentRegionString", "eu"));
        }
    }
}
