// Small working replacement for the outside car controller asset, written from its callers in src: the
// settings that the driving behaviour presets, upgrades and nitro read and write. It drives nothing.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {
    public enum DriveType { FWD, RWD, AWD, BIASED }
    public DriveType driveType = DriveType.RWD;

    public RCC_WheelCollider RearRightWheelCollider;
    public RCC_WheelCollider[] extraWheels = new RCC_WheelCollider[0];
    public RCC_WheelCollider[] allWheelColliders = new RCC_WheelCollider[0];

    public float maxspeed;
    public float engineTorque;
    public float gearShiftingDelay;
    public bool useNOS;

    public bool steeringHelper, tractionHelper, ABS, ESP, TCS, applyCounterSteering;
    public float steerHelperLinearVelStrength, steerHelperAngularVelStrength, tractionHelperStrength;
    public float antiRollFrontHorizontal, antiRollRearHorizontal;
    public float highspeedsteerAngle, highspeedsteerAngleAtspeed;

    void Awake() {
        allWheelColliders = gameObject.GetComponentsInChildren<RCC_WheelCollider>();
    }
}
