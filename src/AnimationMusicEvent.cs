/*
 * Lets any caller of PlayClipAtEvent fire the UnityEvent configured in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationMusicEvent : MonoBehaviour
{
    public UnityEvent customAnimationEvent;

    public void PlayClipAtEvent()
    {
        customAnimationEvent.Invoke();
    }

}
