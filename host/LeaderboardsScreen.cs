// The track list's leaderboards screen: a track's Steam top list, 8 rows a page, opened with the handbrake.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class LeaderboardsScreen
    {
        /// <summary>
        /// Builds the screen beside the track list and joins it: the handbrake on the track list
        /// opens the chosen track's board, back returns to the track list.
        /// </summary>
        public static LeaderboardsMenu Build(TrackSelection trackSelection)
        {
            GameObject screen = Child(trackSelection.transform.parent.gameObject, "Leaderboards");
            screen.SetActive(false);
            GameObject items = Child(screen, "Items");
            items.AddComponent<RectTransform>();
            LeaderboardsMenu menu = AddMenu<LeaderboardsMenu>(screen);
            Set(menu, "loadingIndicator", Child(screen, "Loading"));
            Set(menu, "leaderboardTrackTitleLabel", Child(screen, "Title").AddComponent<Text>());
            Set(menu, "maxLeaderboardsToShowLabel", Child(screen, "Top").AddComponent<Text>());
            Set(menu, "itemsParent", items.transform);
            Set(menu, "leaderboardEntryPrefab", Row());
            Set(menu, "prevButton", Child(screen, "Prev"));
            Set(menu, "nextButton", Child(screen, "Next"));
            Text noData = Child(screen, "NoData").AddComponent<Text>();
            noData.text = "NO SCORES YET";
            Set(menu, "noDataObject", noData.gameObject);
            menu.goBackEvent = Open(menu, trackSelection);

            trackSelection.leaderboardsShowEvent = Open(trackSelection, menu);
            trackSelection.leaderboardsShowEvent.AddListener(() => menu.setRootObject(trackSelection.gameObject));
            trackSelection.leaderboardsShowEvent.AddListener(trackSelection.goToLeaderboardsView);
            Set(trackSelection, "leaderboardsMenu", menu);
            return menu;
        }

        /// <summary>
        /// The row prefab: rank, avatar, persona name and score.
        /// </summary>
        static GameObject Row()
        {
            GameObject row = Engine.CreateAsset("LeaderboardEntry");
            row.AddComponent<RectTransform>();
            SteamLeaderboardEntry entry = row.AddComponent<SteamLeaderboardEntry>();
            Set(entry, "globalRankLabel", Child(row, "Rank").AddComponent<Text>());
            GameObject avatar = Child(row, "Avatar");
            avatar.AddComponent<RectTransform>();
            Set(entry, "userImage", avatar.AddComponent<Image>());
            Set(entry, "userNameLabel", Child(row, "Name").AddComponent<Text>());
            Set(entry, "userScoreLabel", Child(row, "Score").AddComponent<Text>());
            Set(entry, "localUserHighlightColor", new Color(1f, 0.8f, 0f));
            return row;
        }
    }
}
