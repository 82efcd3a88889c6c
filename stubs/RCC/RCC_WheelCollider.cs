// Stand-in for Realistic Car Controller's wheel: holds the tuning values set on it (camber, suspension, grip, smoke colour); no tyre physics.
using System;
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class RCC_WheelCollider : MonoBehaviour
{
    [Serializable]
    public class GroundFriction
    {
        public float forwardStiffness = 1f;
        public float sidewaysStiffness = 1f;
    }

    /// <summary>
    /// This wheel's own grip per ground type; entry 0 is asphalt.
    /// </summary>
    [Serializable]
    public class GroundMaterial
    {
        public GroundFriction[] frictions = new GroundFriction[] { new GroundFriction() };
    }

    public Transform wheelModel;
    public float camber;
    public float suspensionTargetPosition = 0.5f;
    public float suspensionSpringForce = 40000f;
    public float suspensionSpringDamper = 2000f;
    public Color SmokeColor = Color.white;
    public GroundMaterial CarGroundMaterial = new GroundMaterial();

    private WheelCollider wheelColliderComponent;

    public WheelCollider wheelCollider
    {
        get
        {
            if (wheelColliderComponent == null)
            {
                wheelColliderComponent = GetComponent<WheelCollider>();
                if (wheelColliderComponent == null)
                {
                    wheelColliderComponent = gameObject.AddComponent<WheelCollider>();
                }
            }
            return wheelColliderComponent;
        }
    }

    /// <summary>
    /// Puts the wheel model where the collider now is.
    /// </summary>
    public void WheelAlign()
    {
        if (wheelModel != null)
        {
            wheelModel.position = transform.position;
        }
    }

    /// <summary>
    /// Applies a wheel model rotation received from the network.
    /// </summary>
    public void wheelRotationSync(Vector3 eulerAngles)
    {
        if (wheelModel != null)
        {
            wheelModel.rotation = Quaternion.Euler(eulerAngles);
        }
    }
}
