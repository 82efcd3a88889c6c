/*
 * Starts races by build index through StartRace and moves them along with RaceScene.Enter, Drive
 * and Hit, reading the HUD text back to check scoring. The tests follow the score from drift
 * through multiplier, off-road and wall penalties to the payout of 7% at the finish, plus gearbox,
 * pause, lap counting and the endless road. Tracks.Levels and the saved gearbox are shared state
 * that some tests change before starting a race.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RaceTests : GameTest
    {
        static void StartRace(int buildIndex)
        {
            // Stepping once lets the load finish and 3.1 s covers the countdown;
            // SelectedCarSpawnsAndIsControlledAfterTheCountdown shows the car uncontrollable
            // before that wait and controllable after it.
            SceneManager.LoadScene(buildIndex);
            Engine.Step();
            Engine.Wait(3.1f);
        }

        static string Label(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        static int Score()
        {
            // Commas are stripped before parsing, so "12,345" reads as 12345; this relies on the
            // label using commas as group separators.
            return int.Parse(Label("Score").Replace(",", ""));
        }

        static void DriveLaps(int laps)
        {
            // Each lap enters Waypoint0 to Waypoint3 in order and the final Waypoint0 closes the
            // last lap: DriveLaps(2) enters 0,1,2,3,0,1,2,3,0.
            for (int lap = 0; lap < laps; lap++)
            {
                for (int i = 0; i < 4; i++)
                {
                    RaceScene.Enter("Waypoint" + i);
                }
            }
            RaceScene.Enter("Waypoint0");
        }

        static float Farthest()
        {
            // Starts at 0, so tiles at negative z never raise the result and a road with no tiles
            // returns 0.
            float z = 0f;
            foreach (roadDestruction tile in Object.FindObjectsOfType<roadDestruction>())
            {
                z = System.Math.Max(z, tile.transform.position.z);
            }
            return z;
        }

        static int Money()
        {
            return Singleton<DriftKingPlayer>.Instance.Money;
        }

        [Fact]
        public void SelectedCarSpawnsAndIsControlledAfterTheCountdown()
        {
            // Saved car 1 spawns as Viper(Clone), and rims index 1 switches on the second child of
            // the first wheel.
            SavesManager.SetInt("current_car_key_", 1);
            SavesManager.SetInt("Viper_rims_unlocked_index", 1);
            SceneManager.LoadScene(2);
            Engine.Step(2);
            RCC_CarControllerV3 car = RaceScene.PlayerCar;
            Assert.Equal("Viper(Clone)", car.name);
            Assert.Equal(GameObject.Find("Spawn0").transform.position, car.transform.position);
            Assert.True(car.transform.Find("Wheels").GetChild(0).GetChild(1).gameObject.activeSelf);
            Assert.False(car.canControl);
            Engine.Wait(3.1f);
            Assert.True(car.canControl);
            Assert.True(RCC_Settings.Instance.useAutomaticGear);
        }

        [Fact]
        public void GearboxChosenInSettingsDecidesWhoShifts()
        {
            StartRace(1);
            RCC_CarControllerV3 car = RaceScene.PlayerCar;
            RaceScene.Drive(30f, 0f, 0f);
            int gear = car.currentGear;
            // With the default automatic gearbox the car has shifted above first while driving,
            // and the gear keys 1 and N change nothing.
            Press(KeyCode.Alpha1);
            Press(KeyCode.N);
            Assert.True(gear > 1);
            Assert.Equal(gear, car.currentGear);

            OpenSettings();
            // Three Down presses reach the gearbox row in settings and Right switches it to
            // manual; from then on the car stays in first, 3 selects third, N shifts up and M
            // shifts down.
            Press(KeyCode.DownArrow, 3);
            Press(KeyCode.RightArrow);
            StartRace(1);
            car = RaceScene.PlayerCar;
            RaceScene.Drive(30f, 0f, 0f);
            Assert.Equal(1, car.currentGear);
            Press(KeyCode.Alpha3);
            Assert.Equal(3, car.currentGear);
            Press(KeyCode.N);
            Assert.Equal(4, car.currentGear);
            Press(KeyCode.M);
            Assert.Equal(3, car.currentGear);
        }

        [Fact]
        public void DriftScoresAndShowsOnTheHud()
        {
            StartRace(2);
            // Two seconds of drifting already score while the multiplier is still 1x;
            // MultiplierStepsUpToFive needs 3.5 s for 2x.
            RaceScene.Drive(20f, 40f, 2f);
            Assert.True(Score() > 0);
            Assert.Equal(Label("Score"), Label("DriftScore"));
            Assert.Equal("1x", Label("Multiplier"));
        }

        [Fact]
        public void LapsEndTheRaceAndPaySevenPercentOfTheScore()
        {
            StartRace(2);
            RaceScene.Drive(20f, 40f, 2f);
            // The score is captured before the laps; payout is (int)(score * 0.07f), e.g. 12,000
            // pays 840, and the same amount is saved under "money". One lap shows "lap 2/2", the
            // second ends the race, and FinalScore is checked only after 3.5 s.
            int score = Score();
            DriveLaps(1);
            Assert.Equal("lap 2/2", Label("Lap"));
            Assert.Null(GameObject.Find("GameOver"));
            DriveLaps(1);
            Assert.NotNull(GameObject.Find("GameOver"));
            Assert.Equal((int)(score * 0.07f), Money());
            Assert.Equal(Money(), SavesManager.GetInt("money", 0));
            Engine.Wait(3.5f);
            Assert.Equal(score.ToString("n0"), Label("FinalScore"));
        }

        [Fact]
        public void CrossingTheFirstWaypointBackAndForthCountsNoLap()
        {
            StartRace(2);
            // Entering Waypoint0 four times in a row counts no lap and leaves the label empty, and
            // a full lap afterwards still shows "lap 2/2".
            for (int i = 0; i < 4; i++)
            {
                RaceScene.Enter("Waypoint0");
            }
            Assert.Equal("", Label("Lap"));
            DriveLaps(1);
            Assert.Equal("lap 2/2", Label("Lap"));
        }

        [Fact]
        public void TheTimerEndsATimedRace()
        {
            // Setting Levels[1] to 2 s is what ends the race started on build index 2: StartRace
            // waits 3.1 s, so the game is over and the time panel gone by the first check.
            Tracks.Levels[1].levelDuration = 2f;
            StartRace(2);
            Assert.NotNull(GameObject.Find("GameOver"));
            Assert.Null(GameObject.Find("TimePanel"));
        }

        [Fact]
        public void PauseStopsTimeAndResumeRestartsIt()
        {
            StartRace(2);
            Commands.Hold(KeyCode.Escape, 0f);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find("Overlay"));
            Commands.Hold(KeyCode.Return, 0f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("Overlay"));
        }

        [Fact]
        public void DynoItemEndsTheRaceThenTheMenuOpensTheDynoStand()
        {
            StartRace(2);
            Commands.Hold(KeyCode.Escape, 0f);
            // Up from the first pause item wraps to the dyno item, whose Return ends the race at
            // once; on the GameOver screen Down and Return lead to the garage within 5.2 s with
            // the dyno panel active.
            Commands.Hold(KeyCode.UpArrow, 0f);
            Commands.Hold(KeyCode.Return, 0f);
            Assert.NotNull(GameObject.Find("GameOver"));
            Commands.Hold(KeyCode.DownArrow, 0f);
            Commands.Hold(KeyCode.Return, 0f);
            Engine.Wait(5.2f);
            Assert.Equal("Garage", SceneManager.GetActiveScene().name);
            Assert.True(GarageScreen.Dyno.gameObject.activeInHierarchy);
        }

        [Fact]
        public void AGamepadUnplugAfterASceneChangePausesOnlyTheLiveRace()
        {
            StartRace(2);
            // The second race replaces the first before the pad is attached and detached, so the
            // pause has to come from the race that is loaded.
            StartRace(3);
            InControl.InputDevice pad = new InControl.InputDevice("Pad");
            InControl.InputManager.AttachDevice(pad);
            InControl.InputManager.DetachDevice(pad);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find("Overlay"));
        }

        [Fact]
        public void EndlessRoadMakesTilesAheadAndRemovesPassedOnes()
        {
            StartRace(4);
            GameObject first = GameObject.Find("road_straight(Clone)");
            // Four seconds of driving must push the farthest tile more than 50 units ahead and
            // destroy the first tile, which Unity's == null reports as null; then 5.1 s off-road
            // ends the run.
            float ahead = Farthest();
            RaceScene.Drive(30f, 0f, 4f);
            Assert.True(Farthest() > ahead + 50f);
            Assert.True(first == null);
            RaceScene.PlayerCar.offRoad = true;
            Engine.Wait(5.1f);
            Assert.NotNull(GameObject.Find("GameOver"));
        }

        [Fact]
        public void TheRearTouchingTheEndlessRoadBelowZeroIsNoWallTap()
        {
            StartRace(4);
            RaceScene.Drive(20f, 0f, 0.1f);
            RaceScene.Drive(20f, 0f, 0f);
            // A hit on the road tile with the same -1 argument the wall tests use must not count
            // as a wall tap.
            RaceScene.Hit("road_straight(Clone)", -1f);
            Assert.Equal(0, Score());
            Assert.Null(GameObject.Find("WallTap"));
        }

        [Fact]
        public void MultiplierStepsUpToFive()
        {
            StartRace(1);
            // 3.5 s of drifting reaches 2x and 16 s more reaches 5x, where the meter sits at its
            // top of 1000.
            RaceScene.Drive(20f, 40f, 3.5f);
            Assert.Equal("2x", Label("Multiplier"));
            RaceScene.Drive(20f, 40f, 16f);
            Assert.Equal("5x", Label("Multiplier"));
            Assert.Equal(1000f, GameObject.Find("DriftMeter").GetComponent<Slider>().value);
        }

        [Fact]
        public void TheDriftMeterDrainsTwentyUnitsASecondAtOneTimes()
        {
            StartRace(1);
            RaceScene.Drive(20f, 40f, 1f);
            Slider meter = GameObject.Find("DriftMeter").GetComponent<Slider>();
            float start = meter.value;
            Engine.Wait(1f);
            Assert.Equal("1x", Label("Multiplier"));
            // The range of 19 to 21 allows for frame timing around the 20 units lost in one second
            // at 1x.
            Assert.InRange(start - meter.value, 19f, 21f);
        }

        [Fact]
        public void OffRoadForFiveSecondsCostsThePenalty()
        {
            StartRace(1);
            RaceScene.Drive(20f, 40f, 2f);
            RaceScene.PlayerCar.offRoad = true;
            // The penalty fires between 4.9 s and 5.1 s off-road, zeroing the score and showing
            // DriftFail.
            Engine.Wait(4.9f);
            Assert.True(Score() > 0);
            Engine.Wait(0.2f);
            Assert.Equal(0, Score());
            Assert.NotNull(GameObject.Find("DriftFail"));
        }

        [Fact]
        public void WallTapCostsThePenaltyOnlyWhenNotKnockedDown()
        {
            StartRace(1);
            RaceScene.Drive(20f, 40f, 10f);
            int score = Score();
            // The range keeps one 10000 penalty from reaching zero: 15000 drops to 5000, a second
            // hit at once costs nothing, and after 2.1 s a third hit takes the 5000 to 0.
            Assert.InRange(score, 10001, 19999);
            RaceScene.Drive(20f, 0f, 0f);
            RaceScene.Hit("Wall", -1f);
            Assert.Equal(score - 10000, Score());
            Assert.NotNull(GameObject.Find("WallTap"));
            RaceScene.Hit("Wall", -1f);
            Assert.Equal(score - 10000, Score());
            Engine.Wait(2.1f);
            RaceScene.Hit("Wall", -1f);
            Assert.Equal(0, Score());
        }

        [Fact]
        public void AnEventCodeAfterTheLastTotalDoesNotChangeThePaidScore()
        {
            StartRace(2);
            RaceScene.Drive(20f, 40f, 10f);
            RaceScene.Drive(20f, 0f, 0f);
            RaceScene.Hit("Wall", -1f);
            // The score read after the penalty and the 2.1 s wait is the one paid at 7% after two
            // laps, and the payout must be positive.
            Engine.Wait(2.1f);
            int score = Score();
            DriveLaps(2);
            Assert.Equal((int)(score * 0.07f), Money());
            Assert.True(Money() > 0);
        }
    }
}
