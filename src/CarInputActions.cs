/*
 * Defines the car's InControl action set as one lazily created shared instance: nine button
 * actions, a steering axis built from the left and right actions, and a list pairing each button
 * action with a localized label. The constructor creates the actions, the labels and default
 * keyboard and controller bindings. initListeners then sets the rebinding options once and
 * replaces the defaults with any bindings saved in PlayerPrefs, which saveBindings writes back.
 */
using InControl;
using System.Collections.Generic;
using UnityEngine;
using Gley.Localization;

public class CarInputActions : PlayerActionSet
{
   /// <summary>
   /// The shared instance returned by Instance(); initListeners configures this field rather than
   /// the current object.
   /// </summary>
   private static CarInputActions carInputActions;

    public PlayerAction Car_Left_Action;
    public PlayerAction Car_Right_Action;
    public PlayerAction Gas_Action;
    public PlayerAction Break_Action;
    public PlayerAction HandBrake_Action;
    public PlayerAction GearUp_Action;
    public PlayerAction GearDown_Action;
    public PlayerAction Camera_Action;
    public PlayerAction LookBack_Action;

    /// <summary>
    /// Its negative side is Car_Left_Action and its positive side is Car_Right_Action; it is not
    /// listed in allActions.
    /// </summary>
    public PlayerOneAxisAction steering_Action;

    /// <summary>
    /// Filled once in the constructor in action order. The labels are fetched at that time, so they
    /// stay in the language that was active at creation.
    /// </summary>
    private List<InputActionObject> allActions;


    private bool listenersInitialized;

    public static CarInputActions Instance()
    {
        if (carInputActions == null)
        {
            carInputActions = new CarInputActions();
        }
        return carInputActions;
    }



    public List<InputActionObject> AllActions {
        get
        {
            return allActions;
        }
    }

    /// <summary>
    /// Runs once per process and must be reached through Instance() so that the static field is
    /// set. Loading comes after the options and after the constructor's defaults, so saved bindings
    /// override those defaults.
    /// </summary>
    public void initListeners()
    {
        if(listenersInitialized == true)
        {
            return;
        }
        carInputActions.ListenOptions.IncludeUnknownControllers = true;//accepting weird controllers to be configurable
        carInputActions.ListenOptions.MaxAllowedBindings = 4u;//accepting 4 binding per actions
        carInputActions.ListenOptions.UnsetDuplicateBindingsOnSet = true;//set the duplicate to none 
        listenersInitialized = true;
        loadBindings();
    }

    //Creating all the possible bindings for an action, this needs to happend only the first time the game starts
    public CarInputActions()
    {
        allActions = new List<InputActionObject>();
        // Load matches saved bindings to actions by these names, so renaming one drops its saved
        // bindings.
        Car_Left_Action = CreatePlayerAction("Car_Action_Left");
        Car_Right_Action = CreatePlayerAction("Car_Action_Right");
        Gas_Action = CreatePlayerAction("Car_Action_Gas");
        Break_Action = CreatePlayerAction("Car_Action_Break");
        HandBrake_Action = CreatePlayerAction("Car_Action_HandBrake");
        GearUp_Action = CreatePlayerAction("Car_Action_GearUp");
        GearDown_Action = CreatePlayerAction("Car_Action_GearDown");
        Camera_Action = CreatePlayerAction("Car_Action_CameraChange");
        LookBack_Action = CreatePlayerAction("Car_Action_LookBack");
        steering_Action = CreateOneAxisPlayerAction(Car_Left_Action, Car_Right_Action);

        allActions.Add(new InputActionObject(Car_Left_Action.Name, GleyLocalization.Manager.GetText(WordIDs.steer_left_id),Car_Left_Action));
        allActions.Add(new InputActionObject(Car_Right_Action.Name, GleyLocalization.Manager.GetText(WordIDs.steer_right_id), Car_Right_Action));
        allActions.Add(new InputActionObject(Gas_Action.Name, GleyLocalization.Manager.GetText(WordIDs.throtle_id), Gas_Action));
        allActions.Add(new InputActionObject(Break_Action.Name, GleyLocalization.Manager.GetText(WordIDs.break_id), Break_Action));
        allActions.Add(new InputActionObject(HandBrake_Action.Name, GleyLocalization.Manager.GetText(WordIDs.hand_break_id), HandBrake_Action));
        // Gear up and gear down share one localized word and are told apart by a " +" or " -"
        // suffix.
        allActions.Add(new InputActionObject(GearUp_Action.Name, GleyLocalization.Manager.GetText(WordIDs.car_driving_gear_id) +" +", GearUp_Action));
        allActions.Add(new InputActionObject(GearDown_Action.Name, GleyLocalization.Manager.GetText(WordIDs.car_driving_gear_id) + " -", GearDown_Action));
        allActions.Add(new InputActionObject(Camera_Action.Name, GleyLocalization.Manager.GetText(WordIDs.camera_id), Camera_Action));
        allActions.Add(new InputActionObject(LookBack_Action.Name, GleyLocalization.Manager.GetText(WordIDs.look_back_id), LookBack_Action));

        addDefaultBindings();

    }

    /// <summary>
    /// Each action gets one keyboard key and one controller input, and these stay in effect unless
    /// loadBindings finds saved data.
    /// </summary>
    private void addDefaultBindings()
    {
        Car_Left_Action.AddDefaultBinding(Key.A);
        Car_Left_Action.AddDefaultBinding(InputControlType.LeftStickLeft);
        Car_Right_Action.AddDefaultBinding(Key.D);
        Car_Right_Action.AddDefaultBinding(InputControlType.LeftStickRight);
        Camera_Action.AddDefaultBinding(Key.C);
        Camera_Action.AddDefaultBinding(InputControlType.Action4);
        HandBrake_Action.AddDefaultBinding(Key.Space);
        HandBrake_Action.AddDefaultBinding(InputControlType.Action3);
        Gas_Action.AddDefaultBinding(Key.W);
        Gas_Action.AddDefaultBinding(InputControlType.RightTrigger);
        Break_Action.AddDefaultBinding(Key.S);
        Break_Action.AddDefaultBinding(InputControlType.LeftTrigger);
        GearUp_Action.AddDefaultBinding(Key.N);
        GearUp_Action.AddDefaultBinding(InputControlType.Action2);
        GearDown_Action.AddDefaultBinding(Key.M);
        GearDown_Action.AddDefaultBinding(InputControlType.Action1);
        LookBack_Action.AddDefaultBinding(Key.B);
        LookBack_Action.AddDefaultBinding(InputControlType.LeftBumper);
    }

    private void loadBindings()
    {
        // Without the "Bindings" key nothing is loaded and the defaults remain.
        if (PlayerPrefs.HasKey("Bindings"))
        {
            string bindings = PlayerPrefs.GetString("Bindings");
            Load(bindings);
        }
    }

    public void saveBindings()
    {
        // Serializes the current bindings of every action in the set and stores them under the
        // same key that loadBindings reads.
        string bindingsBytes = base.Save();
        PlayerPrefs.SetString("Bindings", bindingsBytes);
    }

    /// <summary>
    /// Bundles an action's internal name, its display label and the action itself; AllActions
    /// returns these in the order they were added.
    /// </summary>
    public class InputActionObject
    {
        private string actionName;

        public string ActionName
        {
            get { return actionName; }
            set { actionName = value; }
        }

        private PlayerAction playerActionRef;

        public PlayerAction PlayerActionRef
        {
            get { return playerActionRef; }
            set { playerActionRef = value; }
        }

        private string localizedName;


        public string LocalizedName
        {
            get { return localizedName; }
            set { localizedName = value; }
        }

        public InputActionObject(string actionName, string localizedName, PlayerAction playerActionRef)
        {
            this.actionName = actionName;
            this.localizedName = localizedName;
            this.playerActionRef = playerActionRef;
        }
    }

}
