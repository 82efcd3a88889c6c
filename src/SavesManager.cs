/*
 * Wraps a SavegamePro store in a lazily created singleton that loads the save file once and then
 * serves typed key/value reads and writes. Every public accessor first runs initialize, so the
 * first call of any kind builds the instance, and its constructor picks the demo or full file name
 * and reads that file from disk. A getter returns the stored value, or the given default when Load
 * throws ArgumentException; in that case it also saves and writes the default. Every setter writes
 * the store to disk straight away. Remove and ClearAll also act on Unity PlayerPrefs, which the
 * typed getters and setters never use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SavesManager
    {
        /// <summary>
        /// Set by initialize on first use. The instance only has to exist, because the store the
        /// accessors use lives in the static fields below.
        /// </summary>
        private static SavesManager s_instance;
        private Dictionary<String, String> m_savesDict;

        /// <summary>
        /// String constants used as store keys. Changing a value here means data saved under the
        /// old text is no longer found by that key, so the getters fall back to their defaults.
        /// </summary>
        public class SavesDataKeys
        {
            public const string carInitialized = "_car_initialized";

            public const string CurrentCarKey = "current_car_key_";
            public const string ManualGear = "automatic_gear";
            public const string ButtonIndexKey = "_buttonIndex_";

            public const string MoneyString = "money";

            public const string QualityString = "quality";
            public const string MusicString = "music";
            public const string SmokeOpacityString = "smokeOpacity";
            public const string SfxString = "sfx";
            public const string GearString = "gear";
            public const string LanguageString = "language";

            public const string RegionString = "currentRegion";
            public const string RegionStringString = "currentRegionString";

            public const string UnlockedStatusString = "_unlocked";
            public const string ColorUnlockedStatusString = "_car_color_unlocked";
            public const string RimsColorUnlockedStatusString = "_rims_color_unlocked";
            public const string OuterRimsColorUnlockedStatusString = "outer_rims_color_unlocked";
            public const string BreaksColorUnlockedStatusString = "_breaks_color_unlocked";
            public const string WindowsColorUnlockedStatusString = "_windows_color_unlocked";
            public const string SmokeColorUnlockedStatusString = "_smoke_color_unlocked";
            public const string RimsunlockedString = "_rims_unlocked_index";
            public const string CurrentRimIndex = "_current_rim_index";

            public const string CustomizationIndexKey = "_index";

            public const string FrontCamberKey = "_front_camber";
            public const string RareCamberKey = "_Rear_camber";
            public const string FrontSuspensionDistanceKey = "_front_suspension_distance";
            public const string RearSuspensionDistanceKey = "_Rear_suspension_distance";
            public const string FrontSuspensionOffsetKey = "_front_suspension_offset";
            public const string RearSuspensionOffsetKey = "_Rear_suspension_offset";
            public const string ForwardStiffnessKey = "_forward_stiffness";
            public const string SidewaysStiffnessKey = "_sideways_stiffness";

            public const string CounterSteeringKey = "_counter_steering";
            public const string MaxSteeringAngle = "_max_steering_angle";
            public const string SteeringRange = "steering_range";
            public const string SteeringResistance = "steering_resistance";

            public const string UsingClutch = "using_clutch";

            public const string MaxEngineRpmKey = "_max_engine_rpm";

            public const string MaxSpeedKey = "_max_speed";
            public const string DefaultWeightKey = "_default_weight";

            public const string CarEngineKey = "_engine_key";
            public const string CarCurentEngineIndex = "_engine_index";

            public const string TotalDecalCountForCar = "_total_decal_count";
            public const string CurrentCarDecalGroupIndex = "_car_current_decal_group_index_";
            public const string CarDecalJsonData = "_car_decal_json_data";
            /// <summary>
            /// Default decal JSON: no decal groups, under the saved model's field name.
            /// </summary>
            public const string EmptyDecalStringData =
                "{\"carDecalGroupArray\":[]}";


            public const string steeringMappingKey = "steering_key";
            public const string steeringLeftMappingKey = "steering_left_key_index";
            public const string steeringRightMappingKey = "steering_right_key_index";
            public const string throttleMappingKey = "throttle_key_index";
            public const string brakeMappingKey = "brake_key_index";
            public const string handbrakeMappingKey = "handbrake_key_index";
            public const string gearUpMappingKey = "gear_up_key_index";
            public const string gearDownMappingKey = "gear_down_key_index";
            public const string changeCameraMappingKey = "change_camera_key_index";
            public const string lookBackMappingKey = "look_back_camera_key_index";

            public const string gear_1_mappingKey = "gear_1_key_index";
            public const string gear_2_mappingKey = "gear_2_key_index";
            public const string gear_3_mappingKey = "gear_3_key_index";
            public const string gear_4_mappingKey = "gear_4_key_index";
            public const string gear_5_mappingKey = "gear_5_key_index";
            public const string gear_6_mappingKey = "gear_6_key_index";
            public const string gear_r_mappingKey = "gear_r_key_index";

            public const string resolutionSettingsKey = "current_resolution";
            public const string antialiasingSettingsKey = "current_antialiasing";
            public const string ambientOcclusionSettingsKey = "current_ambient_occlusion";
            public const string motionBlurSettingsKey = "current_motion_blur";
            public const string currentShadowSettingsKey = "current_shadowsQuality";
            public const string fpsSettingsKey = "current_Fps_Value";
        }

        /// <summary>
        /// These values are passed to SavegameSettings. GameUtils.isDemo decides which file name
        /// the constructor uses, so demo and full builds keep separate save files in the same
        /// directory.
        /// </summary>
        private const String SAVES_DIR = "SaveGames";
        private const String SAVE_FILE = "savegames";
        private const String SAVE_FILE_DEMO = "savegames_demo";

        /// <summary>
        /// These are static so the static accessors can reach them. Only the constructor and
        /// ClearAll assign them.
        /// </summary>
        private static SavegamePro.SavegameSettings savegameSettings;
        private static SavegamePro.Savegame saveGame;

        /// <summary>
        /// Runs once, through initialize. ReadFromDisk loads any existing saved values before the
        /// first getter reads from the store.
        /// </summary>
        private SavesManager()
        {
            savegameSettings = new SavegamePro.SavegameSettings(GameUtils.isDemo ? SAVE_FILE_DEMO : SAVE_FILE, SAVES_DIR);
            saveGame = new SavegamePro.Savegame(savegameSettings);

            saveGame.ReadFromDisk();
        }
        
        /// <summary>
        /// Creates the singleton on the first call. Later calls find s_instance set and do nothing.
        /// </summary>
        private static void initialize()
        {
            if (s_instance == null)
            {
                s_instance = new SavesManager();
            }
        }

        /// <summary>
        /// Returns the stored string, or defval when Load throws ArgumentException. In that case
        /// defval is saved and written, so the key exists from then on. Example:
        /// GetString("language", "en") on a fresh save returns "en" and stores "en" under
        /// "language".
        /// </summary>
        public static String GetString(String name, String defval)
        {
            initialize();
            String value = defval;

            if (saveGame != null)
            {
                try
                {
                    value = saveGame.Load<string>(name);
                }
                catch (ArgumentException)
                {
                    // value still holds defval here, because the failed Load never assigned it.
                    SetString(name,value);
                }
            }
            return value;
        }

        /// <summary>
        /// Saves the value and then writes to disk, so each call costs one disk write.
        /// </summary>
        public static void SetString(String name, String value)
        {
            initialize();
            if (saveGame != null)
            {
                saveGame.Save(name, value);
                saveGame.WriteToDisk();
            }
        }

        /// <summary>
        /// Uses the same save-then-write pattern as SetString, for int values.
        /// </summary>
        public static void SetInt(String name, int value)
        {
            initialize();

            // if we have save game file we use that instead of playerprefs
            if (saveGame != null)
            {
                saveGame.Save(name, value);
                saveGame.WriteToDisk();
            }
        }

        /// <summary>
        /// Works like GetString for ints. Example: GetInt(fpsSettingsKey, 0) on a save without that
        /// key returns 0 and records 0 under "current_Fps_Value".
        /// </summary>
        public static int GetInt(String name, int defval)
        {
            initialize();
            int value = defval;

            if (saveGame != null)
            {
                try
                {
                    value = saveGame.Load<int>(name);
                }
                catch (ArgumentException)
                {
                    SetInt(name, value);
                }
            }
            return value;
        }

        /// <summary>
        /// Uses the same save-then-write pattern as SetString, for float values.
        /// </summary>
        public static void SetFloat(String name, float value)
        {

            initialize();

            // if we have save game file we use that instead of playerprefs
            if (saveGame != null)
            {
                saveGame.Save(name, value);
                saveGame.WriteToDisk();
            }
        }

        /// <summary>
        /// Works like GetInt for floats. On the fallback path it stores defval directly, which
        /// equals value at that point.
        /// </summary>
        public static float GetFloat(String name, float defval)
        {
            initialize();
            float value = defval;

            if (saveGame != null)
            {
                try
                {
                    value = saveGame.Load<float>(name);
                }
                catch (ArgumentException)
                {
                    SetFloat(name, defval);
                }
                
            }
            return value;
        }
        
        /// <summary>
        /// Deletes the key from PlayerPrefs only. The SavegamePro store and its file keep any value
        /// saved under the same name.
        /// </summary>
        public static void Remove(String name)
        {
            PlayerPrefs.DeleteKey(name);
        }

        /// <summary>
        /// initialize runs first so that savegameSettings is set before a new store is built from
        /// it. PlayerPrefs is cleared as well as the save file.
        /// </summary>
        public static void ClearAll()
        {
            initialize();
            PlayerPrefs.DeleteAll();
            // A new store holds no keys, so writing it empties the save file too.
            saveGame = new SavegamePro.Savegame(savegameSettings);
            saveGame.WriteToDisk();
        }
    }
