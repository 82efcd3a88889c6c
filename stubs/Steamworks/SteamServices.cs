// Stand-in for the Steam client services of Steamworks.NET: one local signed-in user, leaderboards and achievements kept in persistentDataPath/steam_stats.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        internal static readonly CSteamID LocalId = new CSteamID(76561198000000001UL);
        private static uint lastTicket;

        public static CSteamID GetSteamID()
        {
            // Always the same fixed id, where Steam gives the id of the signed-in account.
            return LocalId;
        }

        /// <summary>
        /// Ticket bytes: the Steam id, then the ticket number. GetAuthSessionTicketResponse_t follows.
        /// </summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            lastTicket++;
            byte[] ticket = BitConverter.GetBytes(LocalId.m_SteamID).Concat(BitConverter.GetBytes(lastTicket)).ToArray();
            int length = Math.Min(ticket.Length, Math.Min(cbMaxTicket, pTicket == null ? 0 : pTicket.Length));
            if (length < ticket.Length)
            {
                pcbTicket = 0;
                return HAuthTicket.Invalid;
            }
            Array.Copy(ticket, pTicket, length);
            pcbTicket = (uint)length;
            HAuthTicket handle = new HAuthTicket(lastTicket);
            SteamAPI.Post(new GetAuthSessionTicketResponse_t { m_hAuthTicket = handle, m_eResult = EResult.k_EResultOK });
            return handle;
        }

        public static EBeginAuthSessionResult BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID)
        {
            if (pAuthTicket == null || cbAuthTicket <= 0)
            {
                return EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;
            }
            // Any non-empty ticket is reported valid for the given id, which is also named as
            // owner, and the ticket bytes are never read; Steam checks the ticket and can answer
            // with a failure response.
            SteamAPI.Post(new ValidateAuthTicketResponse_t
            {
                m_SteamID = steamID,
                m_eAuthSessionResponse = EAuthSessionResponse.k_EAuthSessionResponseOK,
                m_OwnerSteamID = steamID
            });
            return EBeginAuthSessionResult.k_EBeginAuthSessionResultOK;
        }

        /// <summary>
        /// Always: the user has no licence.
        /// </summary>
        public static EUserHasLicenseForAppResult UserHasLicenseForApp(CSteamID steamID, AppId_t appID)
        {
            return EUserHasLicenseForAppResult.k_EUserHasLicenseResultDoesNotHaveLicense;
        }
    }

    public static class SteamFriends
    {
        internal const int SmallAvatar = 1;
        internal const int MediumAvatar = 2;

        public static string GetPersonaName()
        {
            // The operating-system account name stands in for the Steam persona name.
            string name = Environment.UserName;
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend == SteamUser.LocalId)
            {
                return GetPersonaName();
            }
            // Other users' names come only from entries saved in the local leaderboard file.
            return SteamUserStats.NameOf(steamIDFriend) ?? "[unknown]";
        }

        public static int GetSmallFriendAvatar(CSteamID steamIDFriend)
        {
            // Every user gets the same gray image handle, where Steam returns one per user, or 0
            // when the user has no avatar.
            return SmallAvatar;
        }

        public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
        {
            return MediumAvatar;
        }

        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default)
        {
            Debug.Log("Steam overlay opens web page: " + pchURL);
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            // Fixed here, where Steam reports the id of the running app.
            return new AppId_t(480);
        }

        /// <summary>
        /// Avatars are blank: small 32x32, medium 64x64.
        /// </summary>
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            uint size = iImage == SteamFriends.SmallAvatar ? 32u : iImage == SteamFriends.MediumAvatar ? 64u : 0u;
            pnWidth = size;
            pnHeight = size;
            return size > 0;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            uint width, height;
            if (!GetImageSize(iImage, out width, out height))
            {
                return false;
            }
            int length = (int)(width * height * 4);
            if (pubDest == null || nDestBufferSize < length || pubDest.Length < length)
            {
                return false;
            }
            for (int i = 0; i < length; i += 4)
            {
                pubDest[i] = 128;
                pubDest[i + 1] = 128;
                pubDest[i + 2] = 128;
                pubDest[i + 3] = 255;
            }
            return true;
        }
    }

    /// <summary>
    /// Leaderboards sort descending and keep each user's best score. File (JSON):
    /// {"Leaderboards":[{"Name":..,"Entries":[{"SteamId":..,"Name":..,"Score":..}]}],"Achievements":[..]};
    /// read again after Engine.Reset or when persistentDataPath changes.
    /// </summary>
    public static class SteamUserStats
    {
        private class Entry
        {
            public ulong SteamId { get; set; }
            public string Name { get; set; }
            public int Score { get; set; }
        }

        private class Board
        {
            public string Name { get; set; }
            public List<Entry> Entries { get; set; } = new List<Entry>();
        }

        private class Data
        {
            public List<Board> Leaderboards { get; set; } = new List<Board>();
            public List<string> Achievements { get; set; } = new List<string>();
        }

        private static Data data;
        private static string loadedPath;
        private static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        private static ulong lastDownload;

        static SteamUserStats()
        {
            Engine.OnReset += () =>
            {
                loadedPath = null;
                downloads.Clear();
            };
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "steam_stats.json"); }
        }

        private static Data Stats
        {
            get
            {
                string path = FilePath;
                if (path != loadedPath)
                {
                    loadedPath = path;
                    data = null;
                    try
                    {
                        if (File.Exists(path))
                        {
                            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(path));
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("Steam stats file unreadable, starting empty: " + e.Message);
                    }
                    if (data == null)
                    {
                        data = new Data();
                    }
                }
                return data;
            }
        }

        private static void Save()
        {
            Data stats = Stats;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stats, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static Board BoardOf(SteamLeaderboard_t handle)
        {
            int index = (int)handle.m_SteamLeaderboard - 1;
            return index >= 0 && index < Stats.Leaderboards.Count ? Stats.Leaderboards[index] : null;
        }

        private static List<Entry> Ranked(Board board)
        {
            return board.Entries.OrderByDescending(e => e.Score).ToList();
        }

        internal static string NameOf(CSteamID id)
        {
            foreach (Board board in Stats.Leaderboards)
            {
                foreach (Entry entry in board.Entries)
                {
                    if (entry.SteamId == id.m_SteamID)
                    {
                        return entry.Name;
                    }
                }
            }
            return null;
        }

        public static bool SetAchievement(string pchName)
        {
            // Any name is accepted and true returned, where Steam returns false for a name not
            // defined for the app.
            if (!Stats.Achievements.Contains(pchName))
            {
                Stats.Achievements.Add(pchName);
            }
            return true;
        }

        public static bool StoreStats()
        {
            // Writes the file at once and posts no UserStatsStored_t callback, which Steam sends
            // when a store completes.
            Save();
            return true;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            // The sort and display arguments are ignored, so every board ranks higher scores
            // first.
            int index = Stats.Leaderboards.FindIndex(b => b.Name == pchLeaderboardName);
            if (index < 0)
            {
                Stats.Leaderboards.Add(new Board { Name = pchLeaderboardName });
                index = Stats.Leaderboards.Count - 1;
                Save();
            }
            return SteamAPI.Complete(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(index + 1)),
                m_bLeaderboardFound = 1
            });
        }

        /// <summary>
        /// Global ranks nRangeStart..nRangeEnd (1-based, inclusive), best first.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            Board board = BoardOf(hSteamLeaderboard);
            if (board != null)
            {
                List<Entry> ranked = Ranked(board);
                // The request type is ignored, so each download reads global ranks.
                for (int rank = Math.Max(1, nRangeStart); rank <= Math.Min(nRangeEnd, ranked.Count); rank++)
                {
                    Entry entry = ranked[rank - 1];
                    entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(entry.SteamId), m_nGlobalRank = rank, m_nScore = entry.Score });
                }
            }
            lastDownload++;
            downloads[lastDownload] = entries.ToArray();
            return SteamAPI.Complete(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload),
                m_cEntryCount = entries.Count
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries;
            if (downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) && index >= 0 && index < entries.Length)
            {
                // pDetails and cDetailsMax are ignored, so no score details are copied out.
                pLeaderboardEntry = entries[index];
                return true;
            }
            pLeaderboardEntry = new LeaderboardEntry_t();
            return false;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
            Board board = BoardOf(hSteamLeaderboard);
            if (board != null)
            {
                // The upload method is ignored: a lower score never replaces the stored one, as
                // with KeepBest, and the details array is dropped.
                Entry mine = board.Entries.Find(e => e.SteamId == SteamUser.LocalId.m_SteamID);
                result.m_nGlobalRankPrevious = mine == null ? 0 : Ranked(board).IndexOf(mine) + 1;
                bool changed = mine == null || nScore > mine.Score;
                if (mine == null)
                {
                    mine = new Entry { SteamId = SteamUser.LocalId.m_SteamID, Score = nScore };
                    board.Entries.Add(mine);
                }
                else if (changed)
                {
                    mine.Score = nScore;
                }
                mine.Name = SteamFriends.GetPersonaName();
                Save();
                result.m_bSuccess = 1;
                result.m_bScoreChanged = (byte)(changed ? 1 : 0);
                result.m_nGlobalRankNew = Ranked(board).IndexOf(mine) + 1;
            }
            return SteamAPI.Complete(result);
        }
    }
}
