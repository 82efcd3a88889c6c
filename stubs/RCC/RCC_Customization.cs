// Stand-in for Realistic Car Controller's tuning helpers: each value is stored on the front or rear wheels (or the car) and read back.
using UnityEngine;

/// <summary>
/// Writes each tuning value onto the car's named front or rear wheel fields, skipping unset wheels.
/// A null car throws here, whereas the package checks for a missing vehicle, logs an error and
/// returns.
/// </summary>
public static class RCC_Customization
{
    private static RCC_WheelCollider[] FrontWheels(RCC_CarControllerV3 car)
    {
        return new RCC_WheelCollider[] { car.FrontLeftWheelCollider, car.FrontRightWheelCollider };
    }

    private static RCC_WheelCollider[] RearWheels(RCC_CarControllerV3 car)
    {
        return new RCC_WheelCollider[] { car.RearLeftWheelCollider, car.RearRightWheelCollider };
    }

    private static void SetCamber(RCC_WheelCollider[] wheels, float camber)
    {
        foreach (RCC_WheelCollider wheel in wheels)
        {
            if (wheel != null)
            {
                wheel.camber = camber;
            }
        }
    }

    private static void SetDistance(RCC_WheelCollider[] wheels, float distance)
    {
        // A wheel needs some suspension travel, so zero or less becomes 5 cm.
        if (distance <= 0f)
        {
            distance = 0.05f;
        }
        foreach (RCC_WheelCollider wheel in wheels)
        {
            if (wheel != null)
            {
                wheel.wheelCollider.suspensionDistance = distance;
            }
        }
    }

    private static void SetTargetPos(RCC_WheelCollider[] wheels, float targetPosition)
    {
        foreach (RCC_WheelCollider wheel in wheels)
        {
            if (wheel != null)
            {
                wheel.suspensionTargetPosition = targetPosition;
            }
        }
    }

    private static void SetSpringForce(RCC_WheelCollider[] wheels, float force)
    {
        foreach (RCC_WheelCollider wheel in wheels)
        {
            if (wheel != null)
            {
                wheel.suspensionSpringForce = force;
            }
        }
    }

    private static void SetSpringDamper(RCC_WheelCollider[] wheels, float damper)
    {
        foreach (RCC_WheelCollider wheel in wheels)
        {
            if (wheel != null)
            {
                wheel.suspensionSpringDamper = damper;
            }
        }
    }

    public static void SetFrontCambers(RCC_CarControllerV3 car, float camberAngle)
    {
        SetCamber(FrontWheels(car), camberAngle);
    }

    public static void SetRearCambers(RCC_CarControllerV3 car, float camberAngle)
    {
        SetCamber(RearWheels(car), camberAngle);
    }

    public static void SetFrontSuspensionsDistances(RCC_CarControllerV3 car, float distance)
    {
        SetDistance(FrontWheels(car), distance);
    }

    public static void SetRearSuspensionsDistances(RCC_CarControllerV3 car, float distance)
    {
        SetDistance(RearWheels(car), distance);
    }

    public static void SetFrontSuspensionsTargetPos(RCC_CarControllerV3 car, float targetPosition)
    {
        SetTargetPos(FrontWheels(car), targetPosition);
    }

    public static void SetRearSuspensionsTargetPos(RCC_CarControllerV3 car, float targetPosition)
    {
        SetTargetPos(RearWheels(car), targetPosition);
    }

    public static void SetFrontSuspensionsSpringForce(RCC_CarControllerV3 car, float force)
    {
        SetSpringForce(FrontWheels(car), force);
    }

    public static void SetRearSuspensionsSpringForce(RCC_CarControllerV3 car, float force)
    {
        SetSpringForce(RearWheels(car), force);
    }

    public static void SetFrontSuspensionsSpringDamper(RCC_CarControllerV3 car, float damper)
    {
        SetSpringDamper(FrontWheels(car), damper);
    }

    public static void SetRearSuspensionsSpringDamper(RCC_CarControllerV3 car, float damper)
    {
        SetSpringDamper(RearWheels(car), damper);
    }

    public static void SetGearShiftingThreshold(RCC_CarControllerV3 car, float threshold)
    {
        car.gearShiftingThreshold = threshold;
    }

    public static void SetClutchThreshold(RCC_CarControllerV3 car, float threshold)
    {
        car.clutchThreshold = threshold;
    }
}
