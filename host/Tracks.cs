// The tracks' LevelData assets, shared by the play menu, the track list, the race scenes, rooms and leaderboards.
using UnityEngine;

namespace Host
{
    public static class Tracks
    {
        /// <summary>
        /// In build-index order: Levels[i] loads build index i + 1. Free ride (1), two timed circuits
        /// (2, 3), the endless road (4) and training (5). Rebuilt on every engine reset.
        /// </summary>
        public static LevelData[] Levels { get; private set; }

        /// <summary>
        /// The tracks of the track list: the circuits and the endless road.
        /// </summary>
        public static LevelData[] Listed
        {
            get { return new[] { Levels[1], Levels[2], Levels[3] }; }
        }

        public static LevelData FreeRide { get { return Levels[0]; } }
        public static LevelData Training { get { return Levels[4]; } }

        public static void Register()
        {
            Scenes.KeepBuilt(Build);
        }

        static void Build()
        {
            Levels = new[]
            {
                Level("open_world", WordIDs.open_world_id, -1, 0f, 3),
                Level("marocco", WordIDs.marocco_id, -1, 180f, 0),
                Level("normandy", WordIDs.normandy_id, 10000, 240f, 1),
                Level("iceland", WordIDs.iceland_id, 20000, 0f, System.Array.IndexOf(DKSteamUtils.leaderboards, "iceland_leaderboard")),
                Level("training", WordIDs.training_id, -1, 0f, 4),
            };
            for (int i = 0; i < Levels.Length; i++)
            {
                Levels[i].levelBuildIndex = Levels[i].demoLevelBuildIndex = i + 1;
            }
            Levels[4].isTrainingLevel = true;
        }

        static LevelData Level(string name, WordIDs word, int price, float duration, int leaderboard)
        {
            LevelData level = ScriptableObject.CreateInstance<LevelData>();
            level.name = level.levelName = name;
            level.translatedWordId = word;
            level.translatedWordSuffix = "";
            level.levelUnlockPrice = price;
            level.levelDuration = duration;
            level.leaderBoardIndex = leaderboard;
            level.mainImage = Scenes.BlankSprite();
            level.mapImage = Scenes.BlankSprite();
            return level;
        }
    }
}
