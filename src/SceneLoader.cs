/*
 * Runs a loading screen. On Start it applies the saved frame rate and, the first time in a run
 * that Steam is ready, the saved resolution. It then shows a random car picture and shows or hides
 * the track preview. After 5 seconds when GameUtils.GoingToMenu is set, or 2 seconds otherwise, it
 * loads the next scene through SceneManager, or through PhotonNetwork.LoadLevel when
 * GameUtils.photonLevelLoading is set. The target scene and mode come from GameUtils static
 * fields, which must be set before this scene starts.
 */
using System.Collections;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

    public class SceneLoader : MonoBehaviour
    {
        [SerializeField] private Transform carImagesParent;
        [SerializeField] private Image currentTrackThumbImageView;
        [SerializeField] private Image currentTrackMapImageView;

        [SerializeField]private Text currentTrackName;

        /// <summary>
        /// Static, so it survives scene loads. The saved resolution is therefore applied only once
        /// per run, the first time SteamManager reports it is initialized.
        /// </summary>
        private static bool steamInitialized = false;
        void Start()
        {
            // The saved value is an index into GameUtils.fpsValues, not a frame rate. The default
            // 0 picks the first entry.
            int currentFps = SavesManager.GetInt(SavesManager.SavesDataKeys.fpsSettingsKey,0);
            Application.targetFrameRate = GameUtils.fpsValues[currentFps];
            
            if (!steamInitialized && SteamManager.Initialized)
            {
                steamInitialized = true;
                // One saved index selects both the width and the height, so the two GameUtils
                // arrays must stay aligned entry by entry.
                int currentResolutionIndex =
                    SavesManager.GetInt(SavesManager.SavesDataKeys.resolutionSettingsKey, 0);
                int width = GameUtils.resolutionWidthValues[currentResolutionIndex];
                int height = GameUtils.resolutionheightValues[currentResolutionIndex];
                // The third argument, true, requests full screen.
                Screen.SetResolution(width, height, true);
            }

            SelectCar();
            enableTrackImageView(!GameUtils.GoingToMenu);
            // Invoke finds the method by its name string, so renaming startReloadingScene without
            // changing this string stops the scene load from ever running.
            Invoke("startReloadingScene", GameUtils.GoingToMenu ? 5f : 2f);
        }
        
        /// <summary>
        /// The Photon path ignores GoingToMenu and always loads currentTrackToLoad as a build
        /// index.
        /// </summary>
        void startReloadingScene()
        {
            if (!GameUtils.photonLevelLoading)
            {
                StartCoroutine(LoadNextScene());
            }
            else
            {
                PhotonNetwork.LoadLevel(GameUtils.currentTrackToLoad);
                
            }
        }

        void SelectCar()
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // childCount - 1. The parent needs at least one child.
            carImagesParent.GetChild(UnityEngine.Random.Range(0, carImagesParent.childCount)).gameObject.SetActive(true);
        }

        IEnumerator LoadNextScene()
        {
            AsyncOperation operation = null;

            if (GameUtils.GoingToMenu)
            {
                operation = SceneManager.LoadSceneAsync("Garage");
            }
            else
            {
                // -1 means no track is set. No load then starts, operation stays null, and the
                // loop below ends at once.
                if (GameUtils.currentTrackToLoad != -1)
                {
                    operation = SceneManager.LoadSceneAsync(GameUtils.currentTrackToLoad);
                }
            }
            // Yields one frame at a time until the asynchronous load reports that it is done.
            while (operation != null && !operation.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Shows or hides the three track widgets together, then fills them from
        /// GameUtils.currentLevelData. A missing main image keeps the current sprite, while a
        /// missing map image hides the map view even when enableFlag is true.
        /// </summary>
        void enableTrackImageView(bool enableFlag)
        {
            currentTrackMapImageView.gameObject.SetActive(enableFlag);
            currentTrackName.gameObject.SetActive(enableFlag);
            currentTrackThumbImageView.gameObject.SetActive(enableFlag);
            if (enableFlag && GameUtils.currentLevelData != null)
            {
                LevelData levelData = GameUtils.currentLevelData;
                if (levelData.mainImage != null)
                {
                    currentTrackThumbImageView.sprite = levelData.mainImage;
                }
                if (levelData.mapImage != null)
                {
                    currentTrackMapImageView.sprite = levelData.mapImage;
                }
                else
                {
                    currentTrackMapImageView.gameObject.SetActive(false);
                }

                // Shows the localized name for translatedWordId followed by the suffix, both in
                // upper case. For example, "Forest" plus " night" becomes "FOREST NIGHT".
                currentTrackName.text = GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper() + levelData.translatedWordSuffix.ToUpper();
            }
            
            
        }
    }
