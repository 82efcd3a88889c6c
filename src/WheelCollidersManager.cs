/*
 * Sets the sideways position of wheel transforms to change track width. Each setter puts the left
 * wheel at negative X and the right wheel at positive X of the same value, keeps Y and Z, then
 * calls WheelAlign on both wheel colliders.
 */
using UnityEngine;

public class WheelCollidersmanager : MonoBehaviour
{

    [SerializeField]
    Transform Wheel_FL;
    [SerializeField]
    Transform Wheel_FR;
    [SerializeField]
    Transform Wheel_RL;
    [SerializeField]
    Transform Wheel_RR;
    [SerializeField]
    Transform Wheel_FL_Shape;
    [SerializeField]
    Transform Wheel_FR_Shape;
    [SerializeField]
    Transform Wheel_RL_Shape;
    [SerializeField]
    Transform Wheel_RR_Shape;

    float maxOffset = 0.8f;
    float minOffset = 0.5f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The value is half the front track width: 0.8 puts front-left at local X -0.8 and front-right
    /// at 0.8.
    /// </summary>
    public void setFrontOffset( float value )
    {

        Wheel_FL.transform.localPosition = new Vector3(-value, Wheel_FL.transform.localPosition.y, Wheel_FL.transform.localPosition.z);
        Wheel_FR.transform.localPosition = new Vector3(value, Wheel_FR.transform.localPosition.y, Wheel_FR.transform.localPosition.z);

        // Called only after both front positions are set.
        Wheel_FL.GetComponent<RCC_WheelCollider>().WheelAlign();
        Wheel_FR.GetComponent<RCC_WheelCollider>().WheelAlign();
    }

    /// <summary>
    /// Same layout for the rear pair: 0.6 gives local X -0.6 and 0.6.
    /// </summary>
    public void setRearOffset( float value )
    {

        Wheel_RL.transform.localPosition = new Vector3(-value, Wheel_RL.transform.localPosition.y, Wheel_RL.transform.localPosition.z);
        Wheel_RR.transform.localPosition = new Vector3(value, Wheel_RR.transform.localPosition.y, Wheel_RR.transform.localPosition.z);

        Wheel_RL.GetComponent<RCC_WheelCollider>().WheelAlign();
        Wheel_RR.GetComponent<RCC_WheelCollider>().WheelAlign();
    }

}
