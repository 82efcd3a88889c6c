/*
 * Switches the parent menu and the listed objects on or off in one call, and forwards a
 * camera-change signal through a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class MenuActivator : MonoBehaviour
{
    [SerializeField]
    GameObject[] CustomItemsToActivate;

    public CustomActivatorEvent customActivatorEvent;

    public UnityEvent OnCameraChangeEvent;

    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Only flag 1 activates; any other value deactivates, and only 0 also plays the attached
    /// AudioSource, if there is one.
    /// </summary>
    public void ActivateMenu(int flag)
    {

        bool activated = flag == 1 ? true : false;

        transform.GetComponentInParent<MenuBase>().SetMenuActivated(activated);
        foreach (var item in CustomItemsToActivate)
        {
            item.SetActive(activated);
        }
        
        if (customActivatorEvent != null)
        customActivatorEvent.Invoke(activated);

        if(flag == 0 && audioSource != null)
        audioSource.Play();
    }

    public void CameraChangeEvent()
    {
        OnCameraChangeEvent.Invoke();
    }

 

}
