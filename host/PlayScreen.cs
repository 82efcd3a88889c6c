// The play menu (track list, free ride, training) and the track list with its lockable tracks.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class PlayScreen
    {
        /// <summary>
        /// Set by Build, for the leaderboards screen to join (leaderboardsShowEvent, leaderboardsMenu).
        /// </summary>
        public static TrackSelection TrackList;

        /// <summary>
        /// TrackList stays null until this runs, so anything that joins the leaderboards screen to
        /// it has to run after Build.
        /// </summary>
        public static MenuBase Build(GameObject canvas, MainMenu mainMenu)
        {
            GameObject play = Child(canvas, "PlayMenu");
            play.SetActive(false);
            // The three item names line up by index with menuItemChooseEvents below: Tracks opens
            // the track list, FreeRide starts a race through the main menu, and Training calls the
            // play menu's own startTraining.
            PlayMenu menu = AddMenu<PlayMenu>(play, "Tracks", "FreeRide", "Training");
            Set(menu, "chooseButton", Child(play, "ChooseButton"));
            Set(menu, "trainingLevelData", Tracks.Training);
            // The track list must exist before the choose events are made, because Open(menu,
            // TrackList) takes the menu itself.
            TrackList = TrackListScreen(canvas, menu);
            menu.menuItemChooseEvents = new[] { Open(menu, TrackList), Event(mainMenu.StartRace), Event(menu.startTraining) };
            menu.goBackEvent = Open(menu, mainMenu);
            return menu;
        }

        static TrackSelection TrackListScreen(GameObject canvas, PlayMenu play)
        {
            GameObject screen = Child(canvas, "TrackList");
            screen.SetActive(false);
            GameObject items = Child(screen, "Items");
            items.AddComponent<RectTransform>();
            LevelData[] levels = Tracks.Listed;
            // Entries follow the order of Tracks.Listed, so an item's index in menuItemsArray
            // matches its track's index in that list and its slot along the strip.
            Transform[] entries = new Transform[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                entries[i] = TrackItem(items, levels[i], i);
            }
            TrackSelection menu = AddMenu<TrackSelection>(screen);
            Set(menu, "menuItemsArray", entries);
            Set(menu, "itemsParentTransform", items.transform);
            Set(menu, "scrollBar", Child(screen, "ScrollBar").AddComponent<Scrollbar>());
            Set(menu, "chooseLabel", Child(Child(screen, "ChooseButton"), "Label").AddComponent<Text>());
            Set(menu, "leaderBoardsButton", Child(screen, "LeaderboardsButton"));
            // The track list has a single choose event, which starts the race on the selected
            // track.
            menu.menuItemChooseEvents = new[] { Event(menu.StartRace) };
            menu.goBackEvent = Open(menu, play);
            return menu;
        }

        /// <summary>
        /// One track: child 0 the button (its child 0 the frame Image) holding name, pictures and
        /// lock; the last child the selection marker.
        /// </summary>
        static Transform TrackItem(GameObject parent, LevelData level, int index)
        {
            GameObject item = Child(parent, level.levelName);
            // Items sit 730 units apart along x with no vertical offset, so index 0 is at x 0 and
            // index 2 is at x 1460.
            item.AddComponent<RectTransform>().anchoredPosition = new Vector2(730 * index, 0);
            GameObject main = Child(item, "Main");
            main.AddComponent<Button>().targetGraphic = Child(main, "Frame").AddComponent<Image>();
            item.AddComponent<AudioSource>();
            ChooseLevelItem entry = item.AddComponent<ChooseLevelItem>();
            Set(entry, "levelData", level);
            Set(entry, "levelNameLabel", Child(main, "Name").AddComponent<Text>());
            entry.mainImage = Child(main, "Picture").AddComponent<Image>();
            Set(entry, "trackImage", Child(main, "Map").AddComponent<Image>());
            GameObject lockParent = Child(main, "Lock");
            // A price of -1 hides the lock; any other price, including 0, shows it.
            lockParent.SetActive(level.levelUnlockPrice != -1);
            AddLock(entry, lockParent, lockParent, Color.red);
            GameObject notInDemo = Child(main, "NotInDemo");
            // The not-in-demo marker is created hidden and only handed to the item, which decides
            // when it shows.
            notInDemo.SetActive(false);
            Set(entry, "notAvailableInDemoObject", notInDemo);
            // Made after every other child so it is the item's last child, the selection marker.
            Child(item, "Selected");
            return item.transform;
        }
    }
}
