/// <summary>
/// The driving behaviour presets that Cars.ApplyCarBehaviourSetting applies to a car.
/// </summary>
public enum CarBehaviourType {
    SemiArcade,
    Drift,
    Arcade,
    Racing,
    Simulator
}
