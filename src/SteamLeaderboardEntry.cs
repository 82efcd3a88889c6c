/*
 * Fills one leaderboard row's UI from a Steam LeaderboardEntry_t. The row shows the rank followed
 * by a dot, the persona name, the score with digit grouping, and the small avatar. Rows for the
 * local user are tinted with localUserHighlightColor. Test entries make no Steam calls and show a
 * fixed placeholder name.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamLeaderboardEntry : MonoBehaviour
    {
        [SerializeField] private Text globalRankLabel;
        [SerializeField] private Image userImage;
        [SerializeField] private Text userNameLabel;
        [SerializeField] private Text userScoreLabel;
        [SerializeField] private Color localUserHighlightColor;
        
        public void initSteamLeaderboardEntry(LeaderboardEntry_t leaderboardEntry, bool testEntry = false)
        {
            if (testEntry)
            {
                initSteamLeaderboardTestEntry(leaderboardEntry);
                return;
            }
            
            CSteamID userSteamID = leaderboardEntry.m_steamIDUser;
            CSteamID localUserSteamID = SteamUser.GetSteamID();

            // Compares the entry's user with the signed-in Steam user. Only a match changes the
            // label colours; otherwise they stay as they are.
            if (userSteamID == localUserSteamID)
            {
                userScoreLabel.color = globalRankLabel.color = userNameLabel.color = localUserHighlightColor;
            }
           
            int globalRank = leaderboardEntry.m_nGlobalRank;
            int scoreValue = leaderboardEntry.m_nScore;
            string userPersonaName = SteamFriends.GetFriendPersonaName(userSteamID);
            
            Texture2D userIcon = DKSteamUtils.GetSteamImageAsTexture2D(SteamFriends.GetSmallFriendAvatar(userSteamID));
            if (userIcon)
            {
                // The sprite takes the 32 by 32 area at the texture origin, which matches the size
                // of Steam's small avatars.
                userImage.sprite =
                    Sprite.Create(userIcon, new Rect(0, 0, 32, 32),
                        new Vector2());
                //Steam draws some avatar textures upside down, rotate to ensure they're right side up.
                userImage.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 180);
            }

            globalRankLabel.text = globalRank + ".";
            userNameLabel.text = userPersonaName;
            // "n0" gives group separators and no decimals in the current culture, so 1234567
            // becomes 1,234,567 in English cultures.
            userScoreLabel.text = scoreValue.ToString("n0");
        }

        /// <summary>
        /// Reads only the rank and score fields. The avatar and label colours are left unchanged.
        /// </summary>
        void initSteamLeaderboardTestEntry(LeaderboardEntry_t leaderboardEntry)
        {
            int globalRank = leaderboardEntry.m_nGlobalRank;
            int scoreValue = leaderboardEntry.m_nScore;
            globalRankLabel.text = globalRank + ".";
            userNameLabel.text = "user name";
            userScoreLabel.text = scoreValue.ToString("n0");
        }
    }
