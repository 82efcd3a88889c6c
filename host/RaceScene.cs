// The race scenes by build index (free ride, two timed circuits, the endless road, training) and the physics the host plays for the car.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class RaceScene
    {
        /// <summary>
        /// Build indices with their own meaning: 4 (Iceland in the names below) builds the endless
        /// road and 5 the one-lap training circuit; Tile also sizes its material arrays as
        /// TrainingTrack - 1, which is 4.
        /// </summary>
        const int Endless = 4, TrainingTrack = 5;

        public static void Register()
        {
            // Tracks registers first; Build later reads Tracks.Levels[index - 1] for each race
            // scene.
            Tracks.Register();
            string[] names = { "FreeRide", "Marocco", "Normandy", "Iceland", "Training" };
            for (int i = 0; i < names.Length; i++)
            {
                // A fresh copy per pass: the lambda captures index, so FreeRide builds 1 and
                // Training 5; capturing the for variable i would give every builder its value
                // after the loop, 5.
                int index = i + 1;
                Engine.RegisterScene(names[i], index, () => Build(index));
            }
        }

        /// <summary>
        /// The player's car, as the scene's RCC_SceneManager holds it.
        /// </summary>
        public static RCC_CarControllerV3 PlayerCar
        {
            // Looked up on every access, so it follows the current scene; with no active
            // RCC_SceneManager, FindObjectOfType returns null and the access throws
            // NullReferenceException, which Program's loop reports as a bad command.
            get { return Object.FindObjectOfType<RCC_SceneManager>().activePlayerVehicle; }
        }

        /// <summary>
        /// The car moves at speed m/s, angle degrees from its heading; with seconds > 0 it drives that
        /// long and then stops.
        /// </summary>
        public static void Drive(float speed, float angle, float seconds)
        {
            RCC_CarControllerV3 car = PlayerCar;
            // CarMotion is added on the first Drive only, so repeated calls never stack two copies
            // moving the car.
            if (car.GetComponent<CarMotion>() == null)
            {
                car.gameObject.AddComponent<CarMotion>();
            }
            Rigidbody body = car.GetComponent<Rigidbody>();
            // The yaw turns forward by angle, then the car's rotation puts it in world space; e.g.
            // speed 10 and angle 90 give 10 m/s toward the car's right, angle 0 straight ahead.
            body.velocity = car.transform.rotation * (Quaternion.Euler(0f, angle, 0f) * Vector3.forward) * speed;
            // At least one frame runs at the new velocity; with seconds 0 or less the velocity
            // stays set and the car keeps moving after Drive returns.
            Engine.Step();
            if (seconds > 0f)
            {
                Engine.Wait(seconds);
                // Only the velocity is cleared; the distance covered stays, e.g. 10 m/s for 2 s
                // leaves the car about 20 m further on.
                body.velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// The car enters the trigger of the named object.
        /// </summary>
        public static void Enter(string name)
        {
            // SendMessage calls OnTriggerEnter on each component of the car object that has it,
            // passing the named object's Collider; an unknown name makes Find return null and
            // throws NullReferenceException.
            PlayerCar.gameObject.SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent<Collider>());
            Engine.Step();
        }

        /// <summary>
        /// The car collides with the named object at its position; speed below 0 takes the car's own.
        /// </summary>
        public static void Hit(string name, float speed)
        {
            RCC_CarControllerV3 car = PlayerCar;
            Collision collision = new Collision();
            // A single contact, placed at the named object's position rather than on either
            // surface.
            collision.contacts = new[] { new ContactPoint { point = GameObject.Find(name).transform.position } };
            // Only z carries the speed; a negative speed takes the car's current Rigidbody speed,
            // e.g. velocity (3, 0, 4) gives 5.
            collision.relativeVelocity = new Vector3(0f, 0f, speed >= 0f ? speed : car.GetComponent<Rigidbody>().velocity.magnitude);
            car.gameObject.SendMessage("OnCollisionEnter", collision);
            Engine.Step();
        }

        /// <summary>
        /// index runs 1 to 5 as registered; the world root stays inactive through all the wiring
        /// below.
        /// </summary>
        static void Build(int index)
        {
            // Levels is zero-based: FreeRide (1) reads Levels[0], Training (5) Levels[4].
            LevelData level = Tracks.Levels[index - 1];
            GameObject world = Root("Race");
            Child(world, "Main Camera").AddComponent<PostProcessLayer>();
            PostProcessVolume volume = Child(world, "Global Volume").AddComponent<PostProcessVolume>();
            volume.profile.AddSettings<AmbientOcclusion>();
            volume.profile.AddSettings<MotionBlur>();
            Child(world, "Directional light").AddComponent<Light>();
            Child(world, "Snow").AddComponent<SnowParticle>().transform.position = new Vector3(0f, 20f, 0f);
            Child(world, "SteeringWheel").AddComponent<SteeringWheelController>();

            GameObject managerObject = Child(world, "GameManager");
            managerObject.AddComponent<RCC_SceneManager>();
            managerObject.AddComponent<RaceSettings>();
            GameManager manager = managerObject.AddComponent<GameManager>();
            CarCatalogManager catalog = Child(world, "CarCatalog").AddComponent<CarCatalogManager>();
            // Set writes serialized fields by reflection, so a renamed field throws
            // MissingFieldException here.
            Set(catalog, "carsArray", Cars.Prefabs);
            GameObject spawn = Child(world, "SpawnPoints");
            // Four spawn points 4 m apart along x: 0, 4, 8 and 12.
            for (int i = 0; i < 4; i++)
            {
                Child(spawn, "Spawn" + i).transform.localPosition = new Vector3(4f * i, 0f, 0f);
            }
            GameObject canvas = Child(world, "Canvas");
            Set(manager, "currentLevelData", level);
            // Only build index 4 runs the endless road.
            Set(manager, "isInfiniteTrack", index == Endless);
            Set(manager, "carInstantiatePoint", spawn.transform);
            Set(manager, "carCatalogManager", catalog);
            Hud(canvas);
            Set(manager, "mainCanvas", canvas);
            // Pause and Results each build their object under the canvas and return the controller
            // the manager holds.
            Set(manager, "pauseMenuController", Pause(canvas, manager));
            Set(manager, "gameOverController", Results(canvas, manager));
            // The solo-race banner: the scene hides it in an online race.
            Set(manager, "objectsToDisableWhenOnline", new[] { Label(canvas, "SoloBanner", "SOLO RACE").gameObject });
            // FreeRide (1) gets neither road nor track; 2 and 3 get circuits with lapCount 2 and
            // 3; Training (5) gets a one-lap circuit; Endless (4) gets the road.
            if (index == Endless)
            {
                Set(manager, "roadGenerateObject", Road(world));
            }
            else if (index > 1)
            {
                Circuit(world, index == TrainingTrack ? 1 : index);
            }

            // Scene objects the car meets: a wall just behind the start and a fail reset point.
            Child(world, "Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0f, 1.5f, -3f);
            GameObject fail = Child(world, "FailResetPoint");
            fail.tag = "failresetpoint";
            // The fail trigger sits 80 m ahead of the start, and the reset point below lies 20 m
            // before it, at z = 60.
            fail.AddComponent<BoxCollider>().transform.position = new Vector3(0f, 0f, 80f);
            GameObject reset = Child(world, "ResetPosition");
            reset.transform.position = new Vector3(0f, 0f, 60f);
            // FailResetPoint's resetPoint is that ResetPosition transform.
            Set(fail.AddComponent<FailResetPoint>(), "resetPoint", reset.transform);

            // The countdown clip plays on load; its end event lets the car be driven.
            Animator countdown = Child(canvas, "Countdown").AddComponent<Animator>();
            countdown.SetTrigger("countdown");
            AnimationEvents.After(countdown, "countdown", 3f, manager.StartRace);
            // Must stay the last step: activating the root earlier would wake components before
            // the Set calls above have run.
            world.SetActive(true);
        }

        /// <summary>
        /// Ordered waypoints under a group whose parent holds the Track; training runs once to a finisher.
        /// </summary>
        static void Circuit(GameObject world, int laps)
        {
            GameObject track = Child(world, "Track");
            // lapCount is the laps argument: 2, 3 or, for training, 1.
            Set(track.AddComponent<Track>(), "lapCount", laps);
            GameObject group = Child(track, "Waypoints");
            Vector3[] corners = { new Vector3(0f, 0f, 100f), new Vector3(100f, 0f, 100f), new Vector3(100f, 0f, 0f), new Vector3(0f, 0f, -20f) };
            // laps is 1 only for training, since FreeRide never reaches here, so training gets the
            // first three corners and ends at (100, 0, 0); circuits use all four, the last at (0,
            // 0, -20) just behind the start.
            int count = laps == 1 ? 3 : 4;
            for (int i = 0; i < count; i++)
            {
                GameObject waypoint = Child(group, "Waypoint" + i);
                waypoint.tag = "waypointcollider";
                waypoint.AddComponent<BoxCollider>().transform.position = corners[i];
                // Only training's last waypoint is a finisher; every circuit waypoint gets false.
                Set(waypoint.AddComponent<Waypoint>(), "isFinisher", laps == 1 && i == count - 1);
            }
        }

        static void Hud(GameObject canvas)
        {
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<CanvasScaler>();
            GameObject panel = Child(canvas, "DriftPanel");
            DriftUi drift = panel.AddComponent<DriftUi>();
            Set(drift, "DriftScoreTextValue", Label(panel, "DriftScore", "0"));
            Set(drift, "multiplierScoreTextValue", Label(panel, "Multiplier", "1x"));
            Slider meter = Child(panel, "DriftMeter").AddComponent<Slider>();
            meter.maxValue = 1000f;
            Set(drift, "driftSlider", meter);
            Set(drift, "globalScoreLabel", Label(Child(canvas, "ScorePanel"), "Score", "0"));
            Set(drift, "LapLabelValue", Label(Child(canvas, "LapPanel"), "Lap", ""));
            Set(drift, "levelTimeLabel", Label(Child(canvas, "TimePanel"), "Time", ""));
            Text wrongWay = Label(canvas, "WrongDirection", "WRONG WAY");
            // Starts hidden.
            wrongWay.gameObject.SetActive(false);
            Set(drift, "wrongDirectionLabel", wrongWay);
            GameObject fails = Child(canvas, "DriftFailLabel");
            Label(fails, "DriftFail", "DRIFT FAILED").gameObject.SetActive(false);
            Label(fails, "WallTap", "WALL TAP").gameObject.SetActive(false);
            // The two fail labels start hidden under a parent that is itself hidden;
            // driftFailLabel gets the parent object, not a Text.
            fails.SetActive(false);
            Set(drift, "driftFailLabel", fails);
            Set(drift, "shakeDeltaIncreaseStep", 1f);
            Set(drift, "maxShakeDelta", 5f);

            MainGameCanvas main = canvas.AddComponent<MainGameCanvas>();
            Set(main, "driftUI", drift);
            Image black = Child(canvas, "BlackScreen").AddComponent<Image>();
            black.color = Color.black;
            Set(main, "mainBlackScreen", black);
            Set(main, "fadeOutSpeed", 1f);
        }

        static PauseMenuController Pause(GameObject canvas, GameManager manager)
        {
            GameObject pause = Child(canvas, "PauseMenu");
            GameObject overlay = Child(Child(pause, "Panel"), "Overlay");
            // The overlay holding title, items and choose buttons starts hidden.
            overlay.SetActive(false);
            GameObject items = Child(overlay, "Items");
            items.AddComponent<RectTransform>();
            // Given no item names, AddMenu leaves menuItemsArray empty; the next line replaces it
            // with the four pause items.
            PauseMenu menu = AddMenu<PauseMenu>(pause);
            Set(menu, "menuItemsArray", Items(items, "Resume", "Restart", "Menu", "Dyno"));
            Set(menu, "titleObject", Child(overlay, "Title").AddComponent<RectTransform>().transform);
            Set(menu, "itemsObject", items.transform);
            Set(menu, "chooseButtonsObject", Child(overlay, "ChooseButtons").AddComponent<RectTransform>().transform);
            Set(menu, "titleLastPosition", new Vector2(0f, -300f));
            Set(menu, "itemsLastPosition", new Vector2(600f, 0f));
            Set(menu, "chooseButtonsLastPosition", new Vector2(0f, 300f));
            Set(menu, "menuAnimSpeed", 20f);
            Set(menu, "menuOutSpeed", 40f);
            // Events follow the item order: Resume to PauseGame, Restart to RestartGame, Menu to
            // GoToMenu, Dyno to runDynoStand; a change to either list must keep the two aligned.
            menu.menuItemChooseEvents = new[] { Event(manager.PauseGame), Event(manager.RestartGame), Event(manager.GoToMenu), Event(manager.runDynoStand) };
            PauseMenuController controller = pause.AddComponent<PauseMenuController>();
            Set(controller, "pauseMenu", menu);
            return controller;
        }

        static GameOverController Results(GameObject canvas, GameManager manager)
        {
            GameObject results = Child(canvas, "GameOver");
            // The results object starts hidden.
            results.SetActive(false);
            Child(results, "Panel").AddComponent<Animator>();
            // As in Pause, AddMenu's empty item array is overwritten below by the three result
            // items.
            GameOver menu = AddMenu<GameOver>(results);
            Set(menu, "finalScoreLabel", Label(results, "FinalScore", "0"));
            Set(menu, "finalMoneyLabel", Label(results, "FinalMoney", "0"));
            Set(menu, "totalMoneyLabel", Label(results, "TotalMoney", "0"));
            Set(menu, "menuItemsArray", Items(results, "Restart", "Menu", "Wishlist"));
            // Three events for the three items in order; Wishlist calls the GameOver menu's own
            // wishlist.
            menu.menuItemChooseEvents = new[] { Event(manager.RestartGame), Event(manager.GoToMenu), Event(menu.wishlist) };
            // The controller goes on the canvas, not on the hidden results object.
            GameOverController controller = canvas.AddComponent<GameOverController>();
            Set(controller, "gameOverMenu", menu);
            return controller;
        }

        /// <summary>
        /// Pause and results items: child 0 holds the two Images (inactive look, active look).
        /// </summary>
        static Transform[] Items(GameObject parent, params string[] names)
        {
            Transform[] items = new Transform[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Each name gets an item object with one child, Main, holding Off, On and the
                // upper-case label in that order.
                GameObject main = Child(Child(parent, names[i]), "Main");
                Child(main, "Off").AddComponent<Image>();
                Child(main, "On").AddComponent<Image>();
                Label(main, "Label", names[i].ToUpper());
                // The array holds the item, Main's parent, not Main itself.
                items[i] = main.transform.parent;
            }
            return items;
        }

        static Text Label(GameObject parent, string name, string text)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static roadGenerate Road(GameObject world)
        {
            roadGenerate road = Child(world, "RoadGenerator").AddComponent<roadGenerate>();
            // yaw is the turn over the tile in degrees; left tiles mirror right ones with negative
            // yaw, from 5 up to 30.
            road.roadPref_Straight = Tile("road_straight", 0f, 0f);
            road.roadPrefR_Light = Tile("road_R_light", 5f, 0f);
            road.roadPrefL_Light = Tile("road_L_light", -5f, 0f);
            road.roadPrefR_Easy = Tile("road_R_easy", 10f, 0f);
            road.roadPrefL_Easy = Tile("road_L_easy", -10f, 0f);
            road.roadPrefR_Medium = Tile("road_R_medium", 15f, 0f);
            road.roadPrefL_Medium = Tile("road_L_medium", -15f, 0f);
            road.roadPrefR_Hard = Tile("road_R_hard", 20f, 0f);
            road.roadPrefL_Hard = Tile("road_L_hard", -20f, 0f);
            road.roadPrefR_Extreme = Tile("road_R_extreme", 30f, 0f);
            road.roadPrefL_Extreme = Tile("road_L_extreme", -30f, 0f);
            // Negative pitch raises the end point, since a positive x rotation tips forward
            // downward, so road_up climbs and road_down drops, 5 degrees each.
            road.roadPref_Up = Tile("road_up", 0f, -5f);
            road.roadPref_Down = Tile("road_down", 0f, 5f);
            // Lean tiles have straight ends: their yaw and pitch are 0.
            road.roadPref_LeanR = Tile("road_lean_R", 0f, 0f);
            road.roadPref_LeanL = Tile("road_lean_L", 0f, 0f);
            // Each pool holds one prefab.
            road.hillsCount = new List<GameObject> { Prop("hill") };
            road.obstaclesCount = new List<GameObject> { Prop("barrel") };
            road.propsCount = new List<GameObject> { Prop("tree") };
            GameObject traffic = Prop("traffic_car");
            // Only the traffic car gets vehicleScript.
            traffic.AddComponent<vehicleScript>();
            road.trafficCount = new List<GameObject> { traffic };
            road.hillsPercentage = 20;
            road.traffic = 30;
            road.spoilers = 30;
            road.sideProps = 50;
            road.maxRoadHeight = 10;
            Set(road, "distanceToCreatenewRoadSegment", 150f);
            Set(road, "hillsSideDistanceRange", new Vector2(20f, 40f));
            Set(road, "hillsScaleRange", new Vector2(1f, 3f));
            Set(road, "propsDistanceXDeltas", new Vector2(5f, 10f));
            Set(road, "randomizedHills", true);
            return road;
        }

        /// <summary>
        /// A 50 m road tile: ground (child 0), road (child 1), its end point and the two lane points;
        /// TrackTileManager picks the endless track's materials.
        /// </summary>
        static GameObject Tile(string name, float yaw, float pitch)
        {
            GameObject tile = Engine.CreateAsset(name);
            tile.AddComponent<roadDestruction>();
            GameObject ground = Child(tile, "Ground");
            ground.AddComponent<MeshRenderer>();
            ground.AddComponent<BoxCollider>();
            Child(tile, "Road").AddComponent<MeshRenderer>();
            Transform end = Child(tile, "roadEndCoords").transform;
            // 50 m ahead, turned by half the yaw, the chord of a curve that turns by the whole
            // yaw; yaw 20 with pitch 0 puts it at about (8.68, 0, 49.24).
            end.localPosition = Quaternion.Euler(pitch, yaw / 2f, 0f) * new Vector3(0f, 0f, 50f);
            // The end rotation carries the full yaw and pitch, the heading the next tile starts
            // from.
            end.localRotation = Quaternion.Euler(pitch, yaw, 0f);
            // Lane points sit 2 m each side of centre, halfway along the tile.
            Child(tile, "laneR1").transform.localPosition = new Vector3(2f, 0f, 25f);
            Child(tile, "laneL1").transform.localPosition = new Vector3(-2f, 0f, 25f);
            TrackTileManager manager = tile.AddComponent<TrackTileManager>();
            Material[] looks = new Material[TrainingTrack - 1];
            PhysicMaterial[] grips = new PhysicMaterial[looks.Length];
            for (int i = 0; i < looks.Length; i++)
            {
                // Each entry is a distinct Standard material and a distinct PhysicMaterial.
                looks[i] = new Material(Shader.Find("Standard"));
                grips[i] = new PhysicMaterial();
            }
            Set(manager, "groundMaterials", looks);
            // The same array backs groundMaterials and asphaltMaterials, so both lists hold the
            // same Material objects.
            Set(manager, "asphaltMaterials", looks);
            Set(manager, "nonAsphaltRoadMaterials", grips);
            return tile;
        }

        static GameObject Prop(string name)
        {
            GameObject prop = Engine.CreateAsset(name);
            prop.AddComponent<MeshRenderer>();
            return prop;
        }
    }

    /// <summary>
    /// The physics engine's part for the player's car: it moves along its Rigidbody velocity.
    /// </summary>
    public class CarMotion : MonoBehaviour
    {
        void FixedUpdate()
        {
            // One explicit step per fixed update, velocity times the step; e.g. 10 m/s over a 0.02
            // s step moves 0.2 m. The rotation is left as it is.
            transform.position += GetComponent<Rigidbody>().velocity * Time.deltaTime;
        }
    }
}
