// Small working replacement for the outside car controller asset, written from its callers in src: a
// wheel's friction curves, kept beside the WheelCollider on its own object.
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour {
    public RCC_CarControllerV3 carController;
    public Transform wheelModel;

    public WheelFrictionCurve forwardFrictionCurve, sidewaysFrictionCurve;
    public float orgForwardStiffness, orgSidewaysStiffness;

    public WheelCollider wheelCollider {
        get { return GetComponent<WheelCollider>(); }
    }

    public WheelFrictionCurve SetFrictionCurves(WheelFrictionCurve curve, float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue) {
        curve.extremumSlip   = extremumSlip;
        curve.extremumValue  = extremumValue;
        curve.asymptoteSlip  = asymptoteSlip;
        curve.asymptoteValue = asymptoteValue;

        return curve;
    }
}
