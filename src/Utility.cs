using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Where the game starts: loads the car catalogue, and tells its listeners when the application quits.
/// </summary>
public class Utility : MonoBehaviour {
    public static Utility I;

    public UnityEvent onQuit = new UnityEvent();

    void Awake() {
        I = this;

        Cars.InitializeFromDefault();
    }

    void OnApplicationQuit() {
        onQuit.Invoke();
    }
}
