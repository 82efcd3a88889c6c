// The animation clips' events: once a clip's trigger is set, its event calls the scene's method at the clip's end.
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    /// <summary>
    /// Watches one Animator each frame and, once its trigger is seen set, calls clipEvent
    /// clipLength seconds later; eventTime below zero means nothing is pending.
    /// </summary>
    public class AnimationEvents : MonoBehaviour
    {
        Animator animator;
        string trigger;
        float clipLength;
        UnityAction clipEvent;
        float eventTime = -1f;

        public static void After(Animator animator, string trigger, float clipLength, UnityAction clipEvent)
        {
            // Each call adds a new component, so two calls on one animator give two independent
            // watchers.
            AnimationEvents events = animator.gameObject.AddComponent<AnimationEvents>();
            events.animator = animator;
            events.trigger = trigger;
            events.clipLength = clipLength;
            events.clipEvent = clipEvent;
        }

        void Update()
        {
            // The trigger is cleared as soon as it is seen, so it arms only one countdown.
            // Example: clipLength 0.5 seen at Time.time 10 schedules the call for 10.5.
            if (eventTime < 0f && animator.GetBool(trigger))
            {
                animator.ResetTrigger(trigger);
                eventTime = Time.time + clipLength;
            }
            if (eventTime >= 0f && Time.time >= eventTime)
            {
                // Reset before the call so a later setting of the trigger can arm the watcher
                // again.
                eventTime = -1f;
                clipEvent();
            }
        }
    }
}
