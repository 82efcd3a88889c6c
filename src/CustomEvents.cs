/*
 * Declares UnityEvent subclasses that fix each event's argument types, such as an int pair or a
 * Vector3. The ones marked Serializable can be stored as fields and wired up in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomIntEvents : UnityEvent<int> {

}

[System.Serializable]
public class CustomTransformEvents : UnityEvent<Transform> {

}

[System.Serializable]
public class LapIncreaseUIEvent : UnityEvent<int, int> {

}

[System.Serializable]
public class DriftScoreCountEvent : UnityEvent<int, float, int> {

}

[System.Serializable]
public class SetGlobalScoreEvent : UnityEvent<int> {

}

[System.Serializable]
public class UnityIntegerParameterEvent : UnityEvent<int> {

}

[System.Serializable]
public class CustomActivatorEvent : UnityEvent<bool> {

}

[System.Serializable]
public class VectorUnityEvent : UnityEvent<Vector3> {

}
