// Stand-in for Steamworks.NET (Steam client API) handles, callback structs and enums.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public static bool operator ==(CSteamID a, CSteamID b)
        {
            return a.m_SteamID == b.m_SteamID;
        }

        public static bool operator !=(CSteamID a, CSteamID b)
        {
            return a.m_SteamID != b.m_SteamID;
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket(0);
        public uint m_HAuthTicket;

        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }

        public static bool operator ==(HAuthTicket a, HAuthTicket b)
        {
            return a.m_HAuthTicket == b.m_HAuthTicket;
        }

        public static bool operator !=(HAuthTicket a, HAuthTicket b)
        {
            return a.m_HAuthTicket != b.m_HAuthTicket;
        }

        public override bool Equals(object other)
        {
            return other is HAuthTicket && ((HAuthTicket)other).m_HAuthTicket == m_HAuthTicket;
        }

        public override int GetHashCode()
        {
            return m_HAuthTicket.GetHashCode();
        }

        public override string ToString()
        {
            return m_HAuthTicket.ToString();
        }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public override string ToString()
        {
            return m_SteamAPICall.ToString();
        }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        public override string ToString()
        {
            return m_SteamLeaderboard.ToString();
        }
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }

        public override string ToString()
        {
            return m_SteamLeaderboardEntries.ToString();
        }
    }

    /// <summary>
    /// Holds only user, rank and score, where the Steamworks.NET struct also carries a details
    /// count and a UGC handle.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct LeaderboardFindResult_t
    {
        public const int k_iCallback = 1104;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    /// <summary>
    /// This struct has no k_iCallback constant, and neither do GetAuthSessionTicketResponse_t,
    /// LicensesUpdated_t or ValidateAuthTicketResponse_t, though each one has it in Steamworks.NET.
    /// </summary>
    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public const int k_iCallback = 1106;
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }

    public struct GetAuthSessionTicketResponse_t
    {
        public HAuthTicket m_hAuthTicket;
        public EResult m_eResult;
    }

    public struct LicensesUpdated_t
    {
    }

    public struct ValidateAuthTicketResponse_t
    {
        public CSteamID m_SteamID;
        public EAuthSessionResponse m_eAuthSessionResponse;
        public CSteamID m_OwnerSteamID;
    }

    /// <summary>
    /// Only the success code is defined, where Steam's EResult has many failure codes, which this
    /// stub never produces.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1
    }

    public enum EAuthSessionResponse
    {
        k_EAuthSessionResponseOK = 0
    }

    public enum EBeginAuthSessionResult
    {
        k_EBeginAuthSessionResultOK = 0,
        k_EBeginAuthSessionResultInvalidTicket = 1
    }

    public enum EUserHasLicenseForAppResult
    {
        k_EUserHasLicenseResultHasLicense = 0,
        k_EUserHasLicenseResultDoesNotHaveLicense = 1
    }

    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodDescending = 2
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNumeric = 1
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1
    }

    public enum EActivateGameOverlayToWebPageMode
    {
        k_EActivateGameOverlayToWebPageMode_Default = 0
    }
}
