/*
 * On Start, plays a randomly chosen menu theme through the AudioSource on the same object.
 */
using UnityEngine;

public class MainMusicManager : MonoBehaviour {

    AudioSource mainMenuMusicSource;

    [SerializeField]
    private AudioClip[] mainMenuMusicThemes;
    // Use this for initialization
    void Start() {
        mainMenuMusicSource = GetComponent<AudioSource>();
        // Integer Random.Range excludes its maximum, so every index from 0 to Length - 1 can be
        // picked.
        mainMenuMusicSource.clip = mainMenuMusicThemes[Random.Range(0, mainMenuMusicThemes.Length)];
        mainMenuMusicSource.Play();
    }
}
