/*
 * Uploads a score to a Steam leaderboard in two asynchronous steps. First FindOrCreateLeaderboard
 * runs; then its callback calls UploadLeaderboardScore with keep-best, so on this descending board
 * a lower score does not replace a higher stored one. The score and each pending CallResult are
 * held in fields between request and callback. Calling again before the callbacks arrive replaces
 * both the held score and the pending CallResult. One lazily created instance is shared.
 */
using UnityEngine;
using Steamworks;

public class SteamScoreUploader
{
    private static SteamScoreUploader _instance;
    
    private int score;
    //Score Uploader
    private SteamLeaderboard_t m_SteamLeaderboard;
    private CallResult<Steamworks.LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<Steamworks.LeaderboardScoreUploaded_t> OnLeaderboardScoreUploadedCallResult;

    public static SteamScoreUploader getInstance()
    {
        if (_instance == null)
        {
            _instance = new SteamScoreUploader();
        }
        
        return _instance;
    }

    private SteamScoreUploader()
    {
        
    }

    /// <summary>
    /// Does nothing when SteamManager is not initialized. leaderboardIndex selects a name from
    /// DKSteamUtils.leaderboards and must be within that array's range.
    /// </summary>
    public void uploadScoreToSteam(int leaderboardIndex, int score)
    {
        if (SteamManager.Initialized)
        {
            this.score = score;
            OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
            SteamAPICall_t SteamAPICall = SteamUserStats.FindOrCreateLeaderboard(
                DKSteamUtils.leaderboards[leaderboardIndex],
                ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
                ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            OnLeaderboardFindResultCallResult.Set(SteamAPICall);
        }

    }

    /// <summary>
    /// bIOFailure is not checked. Only m_bLeaderboardFound decides, and the upload goes ahead only
    /// when it is non-zero.
    /// </summary>
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " +
                  pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);
        if (pCallback.m_bLeaderboardFound != 0)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard; 
            uploadScore();
        }
    }

    void uploadScore()
    {
        OnLeaderboardScoreUploadedCallResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
        // No extra details are attached: the details array is null and its count is 0.
        SteamAPICall_t SteamAPICall = SteamUserStats.UploadLeaderboardScore(
            m_SteamLeaderboard,  ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, this.score, null, 0
        );
        OnLeaderboardScoreUploadedCallResult.Set(SteamAPICall);
    }

    /// <summary>
    /// Only logs the outcome. m_bScoreChanged shows whether keep-best replaced the stored score,
    /// and the two rank fields show how the user's global rank moved.
    /// </summary>
    void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoreUploaded_t.k_iCallback + " - LeaderboardScoreUploaded] - " + pCallback.m_bSuccess +
                  " -- " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_nScore + " -- " +
                  pCallback.m_bScoreChanged + " -- " + pCallback.m_nGlobalRankNew + " -- " +
                  pCallback.m_nGlobalRankPrevious);
    }
}
