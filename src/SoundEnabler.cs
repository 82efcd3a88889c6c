/*
 * Each time this object is enabled, sets the volume of every AudioSource on it. It uses the saved
 * music level (default 0.2) when isGameMusic is ticked, and the saved effects level (default 1)
 * otherwise.
 */
using UnityEngine;

public class SoundEnabler : MonoBehaviour
{
    [SerializeField] private bool isGameMusic;

    void OnEnable()
    {
        float sfxValue = SavesManager.GetFloat(SavesManager.SavesDataKeys.SfxString, 1f);

        float musicValue = SavesManager.GetFloat(SavesManager.SavesDataKeys.MusicString, .2f);

        enableSounds(sfxValue, musicValue);
    }

    public void enableSounds(float sfxValue, float musicValue)
    {
        AudioSource[] allAudioSources = GetComponents<AudioSource>();
        for (int i = 0; i < allAudioSources.Length; i++)
        {
            allAudioSources[i].volume = isGameMusic ? musicValue : sfxValue;
        }
    }
}
