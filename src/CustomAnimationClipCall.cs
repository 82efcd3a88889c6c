/*
 * Fires an optional Animator trigger at start and exposes a method, callable from animation
 * events, that raises a configurable UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomAnimationClipCall : MonoBehaviour
{
    public UnityEvent customAnimationEvent;
    [SerializeField]
    private string initialTriggerStr;

    void Start()
    {
        if(initialTriggerStr != "")
        {
            Animator animator = GetComponent<Animator>();
            if(animator != null)
        animator.SetTrigger(initialTriggerStr);
        }
    }

    public void InvokeCustomAnimationEvent()
    {
        customAnimationEvent.Invoke();
    }

}
