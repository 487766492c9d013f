using UnityEngine;

/// <summary>
/// The scene's car effects; CarInfo.SetWindowColor tints the first glass material.
/// </summary>
public class CarEffects : MonoBehaviour {
    public static CarEffects I;

    public Material[] glassMaterials;

    void Awake() {
        I = this;
    }
}
