/*
 * Static Steam helpers: a table of leaderboard names, achievement unlocking, and conversion of a
 * Steam image handle into a Unity texture.
 */
using UnityEngine;
using Steamworks;

public class DKSteamUtils : MonoBehaviour {
    public static bool steamInitialized = false;

    public static string[] leaderboards = {
        "cairo_leaderboard",
        "normandy_leaderboard",
        "swabia_leaderboard",
        "ushguli_leaderboard",
        "oni_leaderboard",
        "telavi_leaderboard",
        "gagra_leaderboard",
        "rustavi_leaderboard",
        "sartichala_leaderboard",
        "ujarma_leaderboard",
        "gudauri_leaderboard",
        "silver_lake_leaderboard",
        "gombori_leaderboard",
        "khulo_leaderboard",
        "mestia_leaderboard",
        "borjomi_leaderboard",
        "tusheti_leaderboard",
        "bakhmaro_leaderboard",
        "dk_play_leaderboard_1",
        "dk_play_leaderboard_2",
        "dk_play_leaderboard_3",
        "dk_play_leaderboard_4",
        "dk_play_leaderboard_5",
        "unknown_desert_leaderboard",
        "gombori_reverse_leaderboard",
        "khulo_reverse_leaderboard",
        "mestia_reverse_leaderboard",
        "bakhmaro_reverse_leaderboard",
        "borjomi_reverse_leaderboard",
        "tusheti_reverse_leaderboard",
        "dk_play_leaderboard_6",
        "dk_play_leaderboard_7",
        "iceland_leaderboard"
    };

    /// <summary>
    /// Does nothing in the demo build or while SteamManager reports Steam as not initialized.
    /// Otherwise it sets the achievement and calls StoreStats so the change is sent to Steam.
    /// </summary>
    public static void unlockAchievement(string achievementId) {
        if (!GameUtils.isDemo && SteamManager.Initialized) {
            SteamUserStats.SetAchievement(achievementId);
            SteamUserStats.StoreStats();
        }
    }
    /// <summary>
    /// Returns null when Steam reports no valid size or cannot copy the pixels. A non-null result
    /// is an applied RGBA32 texture.
    /// </summary>
    public static Texture2D GetSteamImageAsTexture2D(int iImage) {
        Texture2D ret = null;
        uint ImageWidth;
        uint ImageHeight;
        bool bIsValid = SteamUtils.GetImageSize(iImage, out ImageWidth, out ImageHeight);

        if (bIsValid) {
            // Uses four bytes per pixel for RGBA, so a 64 by 64 image needs 16384 bytes.
            byte[] Image = new byte[ImageWidth * ImageHeight * 4];

            bIsValid = SteamUtils.GetImageRGBA(iImage, Image, (int)(ImageWidth * ImageHeight * 4));
            if (bIsValid) {
                // No mipmaps, and linear is true, so the pixel bytes are not treated as sRGB.
                ret = new Texture2D((int)ImageWidth, (int)ImageHeight, TextureFormat.RGBA32, false, true);
                ret.LoadRawTextureData(Image);
                ret.Apply();
            }
        }

        return ret;
    }
}
