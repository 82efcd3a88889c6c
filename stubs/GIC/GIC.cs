// Stand-in for the gInput steering-wheel plugin (GIC): no wheel unless the host or a test attaches a simulated one; force feedback is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ControllerInfo
{
    public string Name;
    public bool HasForceFeedback;
}

[Serializable]
public class GIC_Controller
{
    public ControllerInfo Info = new ControllerInfo();
    public int[] axis = new int[6];
    public int[] slider = new int[2];
    public int[] pov = new int[32];
    public int[] buttons = new int[128];
}

public static class GIC
{
    public static bool initalized;
    public static int numControllers;
    public static List<GIC_Controller> controllers = new List<GIC_Controller>();

    // The simulated devices plugged in, and the force-feedback values sent to each.
    private static readonly List<GIC_Controller> attached = new List<GIC_Controller>();
    private static readonly List<List<int>> forceFeedback = new List<List<int>>();

    static GIC()
    {
        Engine.OnReset += ResetState;
    }

    // Lists the devices plugged in at this moment.
    public static bool Init(string projectName, string logFile)
    {
        controllers.Clear();
        foreach (GIC_Controller device in attached)
        {
            GIC_Controller controller = new GIC_Controller();
            controller.Info.Name = device.Info.Name;
            controller.Info.HasForceFeedback = device.Info.HasForceFeedback;
            controllers.Add(controller);
        }
        numControllers = controllers.Count;
        initalized = true;
        Update();
        return true;
    }

    // Polls the devices: copies their current state into controllers.
    public static void Update()
    {
        if (!initalized)
        {
            return;
        }
        for (int i = 0; i < controllers.Count && i < attached.Count; i++)
        {
            Array.Copy(attached[i].axis, controllers[i].axis, attached[i].axis.Length);
            Array.Copy(attached[i].slider, controllers[i].slider, attached[i].slider.Length);
            Array.Copy(attached[i].pov, controllers[i].pov, attached[i].pov.Length);
            Array.Copy(attached[i].buttons, controllers[i].buttons, attached[i].buttons.Length);
        }
    }

    public static void Destroy()
    {
        initalized = false;
        numControllers = 0;
        controllers.Clear();
    }

    public static void UpdateForceFeedback(int controllerID, int value)
    {
        if (initalized && controllerID >= 0 && controllerID < forceFeedback.Count)
        {
            forceFeedback[controllerID].Add(value);
        }
    }

    // Host/test calls. AttachSimulated returns the controller index; a device attached after
    // Init is seen by the next Init. Values reach controllers at the next Update (a poll).
    public static int AttachSimulated(string name, bool hasForceFeedback)
    {
        GIC_Controller device = new GIC_Controller();
        device.Info.Name = name;
        device.Info.HasForceFeedback = hasForceFeedback;
        attached.Add(device);
        forceFeedback.Add(new List<int>());
        return attached.Count - 1;
    }

    public static void SetSimulatedAxis(int controller, int index, int value)
    {
        attached[controller].axis[index] = value;
    }

    public static void SetSimulatedSlider(int controller, int index, int value)
    {
        attached[controller].slider[index] = value;
    }

    public static void SetSimulatedPov(int controller, int index, int value)
    {
        attached[controller].pov[index] = value;
    }

    public static void SetSimulatedButton(int controller, int index, int value)
    {
        attached[controller].buttons[index] = value;
    }

    public static IList<int> ForceFeedbackValues(int controller)
    {
        return forceFeedback[controller].AsReadOnly();
    }

    private static void ResetState()
    {
        Destroy();
        attached.Clear();
        forceFeedback.Clear();
    }
}
