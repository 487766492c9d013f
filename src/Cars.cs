using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Custom/Cars")]
public class Cars : ScriptableObject {
    private static Cars _I;

    [Header("Cars")]
    public PlayerCar[] playerCars;

    [Header("AI Racers")]
    public AIRacer[] aiRacers;

    public static CarInfo currentCarInfo;

    /// <summary>
    /// Only finds a Cars asset that is already in memory and returns null if none is loaded,
    /// because this getter never loads one.
    /// </summary>
    public static Cars I {
        get {
            if (_I == null) _I = Resources.FindObjectsOfTypeAll<Cars>().FirstOrDefault();

            return _I;
        }
    }

    // Initializing
    public static void InitializeFromDefault() {
        if (_I != null) Resources.UnloadAsset(_I);

        // In edit mode it stops here, after any previous instance has been unloaded.
        if (!Application.isPlaying) {
            Debug.Log("asd");

            return;
        }

        // The return value is ignored. Loading puts the asset in memory so that the search on the
        // next line finds it.
        Resources.Load<Cars>("ScriptableObjects/Cars");
        _I = Resources.FindObjectsOfTypeAll<Cars>().FirstOrDefault();

        if (Utility.I != null) Utility.I.onQuit.AddListener(OnQuit);
    }

    private static void OnQuit() {
        if (I != null) Resources.UnloadAsset(_I);
    }

    public AIRacer GetAIRacer(int i) {
        return aiRacers[i];
    }

    public GameObject GetCar(int id) {
        // A request for save ID 90 is served by the car with save ID 72.
        if (id == 90) id = 72;

        for (int i = 0; i < playerCars.Length; i++) {
            if (playerCars[i].prefab.GetComponent<CarInfo>().saveID == id) return playerCars[i].prefab;
        }

        // Falls back to the first car so the caller always gets a prefab.
        Debug.LogError("Couldn't find AI Car");

        return playerCars[0].prefab;
    }

    public GameObject GetPlayerCar(int id) {
        for (int i = 0; i < playerCars.Length; i++) {
            if (playerCars[i].prefab.GetComponent<CarInfo>().saveID == id) return playerCars[i].prefab;
        }

        Debug.LogError("Couldn't find selected Playercar (" + id + ")");

        return playerCars[0].prefab;
    }

    public GameObject GetRandomCar() {
        int i = UnityEngine.Random.Range(0, playerCars.Length);

        // A roll that lands on save ID 90 is replaced by the car at index 19, so playerCars needs
        // at least 20 entries.
        if (playerCars[i].prefab.GetComponent<CarInfo>().saveID == 90) return playerCars[19].prefab;

        return playerCars[i].prefab;
    }

    /// <summary>
    /// Save IDs 0 and 11 are always unlocked. For other IDs a stored 1 means unlocked, and a
    /// missing key means locked.
    /// </summary>
    public static bool CarLocked(int i) {
        if (i == 0 || i == 11) return false;
        return PlayerPrefs.GetInt("CarLocked" + i, 0) == 0;
    }

    public static void CarUnlock(int i) {
        PlayerPrefs.SetInt("CarLocked" + i, 1);
    }

    /// <summary>
    /// Defaults to 0, while GetSelectedCarIndex defaults to the first car's saveID. The two differ
    /// when nothing is saved and the first car's saveID is not 0.
    /// </summary>
    public static int GetSelectedCarID() {
        return PlayerPrefs.GetInt("SelectedCarID", 0);
    }

    /// <summary>
    /// Returns the array position, not the save ID, and returns 0 when the saved ID matches no car.
    /// </summary>
    public static int GetSelectedCarIndex() {
        int id = PlayerPrefs.GetInt("SelectedCarID", I.playerCars[0].prefab.GetComponent<CarInfo>().saveID);

        for (int i = 0; i < I.playerCars.Length; i++) {
            if (I.playerCars[i].prefab.GetComponent<CarInfo>().saveID == id) return i;
        }

        Debug.LogError("Couldn't find car index: " + id);

        return 0;
    }

    public static void SetSelectedCarID(int i) {
        PlayerPrefs.SetInt("SelectedCarID", i);
    }
    #region Behaviour

    // Method to "copy" the presets from RCC_SceneManager.cs
    public static void ApplyCarBehaviourSetting(RCC_CarControllerV3 car, CarBehaviourType t ) {
        #region Wheel Colliders Settings
        // Each clamp only moves a value that lies outside the preset's range, so prefab tuning
        // inside the range survives. For example, Arcade raises anti-roll 3000 to 50000 but leaves
        // 60000 as it is.
        switch (t) {
            case CarBehaviourType.SemiArcade:
                car.steeringHelper = true;car.tractionHelper = true;
                car.steerHelperLinearVelStrength = Mathf.Clamp(car.steerHelperLinearVelStrength, .2f, 1f);car.steerHelperAngularVelStrength = Mathf.Clamp(car.steerHelperAngularVelStrength, .35f, 1f);
                car.tractionHelperStrength = Mathf.Clamp(car.tractionHelperStrength, .25f, 1f);car.antiRollFrontHorizontal = Mathf.Clamp(car.antiRollFrontHorizontal, 5000f, Mathf.Infinity);
                car.antiRollRearHorizontal = Mathf.Clamp(car.antiRollRearHorizontal, 5000f, Mathf.Infinity);
                break;
            case CarBehaviourType.Drift:
                car.steeringHelper = false;car.tractionHelper = false;car.ABS = false;car.ESP = false;car.TCS = false;
                car.highspeedsteerAngle = Mathf.Clamp(car.highspeedsteerAngle, 40f, 50f);car.highspeedsteerAngleAtspeed = Mathf.Clamp(car.highspeedsteerAngleAtspeed, 100f, car.maxspeed);
                car.applyCounterSteering = true;car.engineTorque = Mathf.Clamp(car.engineTorque, 5000f, Mathf.Infinity);
                car.antiRollFrontHorizontal = Mathf.Clamp(car.antiRollFrontHorizontal, 3500f, Mathf.Infinity);car.antiRollRearHorizontal = Mathf.Clamp(car.antiRollRearHorizontal, 3500f, Mathf.Infinity);
                car.gearShiftingDelay = Mathf.Clamp(car.gearShiftingDelay, 0f, .15f);
                break;
            case CarBehaviourType.Arcade:
                car.steeringHelper = true;car.tractionHelper = true;car.ABS = false;car.ESP = false;car.TCS = true;
                // The range 1..1 forces the angular steer helper to exactly 1.
                car.steerHelperLinearVelStrength = Mathf.Clamp(car.steerHelperLinearVelStrength, .5f, 1f);car.steerHelperAngularVelStrength = Mathf.Clamp(car.steerHelperAngularVelStrength, 1f, 1f);
                car.highspeedsteerAngle = Mathf.Clamp(car.highspeedsteerAngle, 30f, 50f);car.highspeedsteerAngleAtspeed = Mathf.Clamp(car.highspeedsteerAngleAtspeed, 100f, car.maxspeed);
                car.antiRollFrontHorizontal = Mathf.Clamp(car.antiRollFrontHorizontal, 50000f, Mathf.Infinity);car.antiRollRearHorizontal = Mathf.Clamp(car.antiRollRearHorizontal, 50000f, Mathf.Infinity);
                car.gearShiftingDelay = Mathf.Clamp(car.gearShiftingDelay, 0f, .1f);
                break;
            case CarBehaviourType.Racing:
                car.steeringHelper = true;car.tractionHelper = true;car.TCS = true;
                car.steerHelperLinearVelStrength = Mathf.Clamp(car.steerHelperLinearVelStrength, .25f, 1f);car.steerHelperAngularVelStrength = Mathf.Clamp(car.steerHelperAngularVelStrength, .25f, 1f);
                car.tractionHelperStrength = Mathf.Clamp(car.tractionHelperStrength, .25f, 1f);car.antiRollFrontHorizontal = Mathf.Clamp(car.antiRollFrontHorizontal, 10000f, Mathf.Infinity);
                car.antiRollRearHorizontal = Mathf.Clamp(car.antiRollRearHorizontal, 10000f, Mathf.Infinity);
                break;
            case CarBehaviourType.Simulator:
                car.TCS = true;car.antiRollFrontHorizontal = Mathf.Clamp(car.antiRollFrontHorizontal, 2500f, Mathf.Infinity);
                car.antiRollRearHorizontal = Mathf.Clamp(car.antiRollRearHorizontal, 2500f, Mathf.Infinity);
                break;
        }
        #endregion
        #region Wheel Frictions
        switch (t) {
            case CarBehaviourType.SemiArcade:
                for (int i = 0; i < car.allWheelColliders.Length; i++) {
                    var w = car.allWheelColliders[i];
                    // The curves are first copied from the live WheelCollider so that
                    // SetFrictionCurves starts from the current friction.
                    w.forwardFrictionCurve = w.wheelCollider.forwardFriction;w.sidewaysFrictionCurve = w.wheelCollider.sidewaysFriction;
                    w.forwardFrictionCurve = w.SetFrictionCurves(w.forwardFrictionCurve, .2f, 2f, 2f, 2f);
                    w.sidewaysFrictionCurve = w.SetFrictionCurves(w.sidewaysFrictionCurve, .25f, 2f, 2f, 2f);
                    w.wheelCollider.forceAppPointDistance = Mathf.Clamp(w.wheelCollider.forceAppPointDistance, .35f, 1f);
                    ApplyFrictionCurves(w);
                }
                break;
            case CarBehaviourType.Drift:
                for (int i = 0; i < car.allWheelColliders.Length; i++) {
                    var w = car.allWheelColliders[i];
                    w.forwardFrictionCurve = w.wheelCollider.forwardFriction;w.sidewaysFrictionCurve = w.wheelCollider.sidewaysFriction;
                    w.forwardFrictionCurve = w.SetFrictionCurves(w.forwardFrictionCurve, .25f, 1f, .8f, .5f);
                    w.sidewaysFrictionCurve = w.SetFrictionCurves(w.sidewaysFrictionCurve, .4f, 1f, .5f, .75f);
                    w.wheelCollider.forceAppPointDistance = Mathf.Clamp(w.wheelCollider.forceAppPointDistance, .1f, 1f);
                    // Any drive type other than RWD, AWD included, is switched to RWD. After the
                    // first wheel the check passes, so the error logs at most once per call.
                    if (car.driveType != RCC_CarControllerV3.DriveType.RWD) {
                        Debug.LogError("Current behavior mode is ''Drift'', but your vehicle named " + w.carController.name + " was FWD. You have to use RWD, AWD, or BIASED to rear wheels. Setting it to *RWD* now. ");
                        car.driveType = RCC_CarControllerV3.DriveType.RWD;
                    }
                    ApplyFrictionCurves(w);
                }
                break;
            case CarBehaviourType.Arcade:
                for (int i = 0; i < car.allWheelColliders.Length; i++) {
                    var w = car.allWheelColliders[i];
                    w.forwardFrictionCurve = w.wheelCollider.forwardFriction;w.sidewaysFrictionCurve = w.wheelCollider.sidewaysFriction;
                    w.forwardFrictionCurve = w.SetFrictionCurves(w.forwardFrictionCurve, .2f, 2f, 2f, 2f);
                    w.sidewaysFrictionCurve = w.SetFrictionCurves(w.sidewaysFrictionCurve, .25f, 2f, 2f, 2f);
                    w.wheelCollider.forceAppPointDistance = Mathf.Clamp(w.wheelCollider.forceAppPointDistance, .35f, 1f);
                    ApplyFrictionCurves(w);
                }
                break;
            case CarBehaviourType.Racing:
                for (int i = 0; i < car.allWheelColliders.Length; i++) {
                    var w = car.allWheelColliders[i];
                    w.forwardFrictionCurve = w.wheelCollider.forwardFriction;w.sidewaysFrictionCurve = w.wheelCollider.sidewaysFriction;
                    w.forwardFrictionCurve = w.SetFrictionCurves(w.forwardFrictionCurve, .2f, 1f, .8f, .75f);
                    w.sidewaysFrictionCurve = w.SetFrictionCurves(w.sidewaysFrictionCurve, .3f, 1f, .25f, .75f);
                    w.wheelCollider.forceAppPointDistance = Mathf.Clamp(w.wheelCollider.forceAppPointDistance, .25f, 1f);
                    ApplyFrictionCurves(w);
                }
                break;
            case CarBehaviourType.Simulator:
                for (int i = 0; i < car.allWheelColliders.Length; i++) {
                    var w = car.allWheelColliders[i];
                    w.forwardFrictionCurve = w.wheelCollider.forwardFriction;w.sidewaysFrictionCurve = w.wheelCollider.sidewaysFriction;
                    w.forwardFrictionCurve = w.SetFrictionCurves(w.forwardFrictionCurve, .2f, 1f, .8f, .75f);
                    w.sidewaysFrictionCurve = w.SetFrictionCurves(w.sidewaysFrictionCurve, .25f, 1f, .5f, .75f);
                    w.wheelCollider.forceAppPointDistance = Mathf.Clamp(w.wheelCollider.forceAppPointDistance, .1f, 1f);
                    ApplyFrictionCurves(w);
                }
                break;
        }
        #endregion
    }

    /// <summary>
    /// Records the new stiffness as the RCC original values before writing the curves to the
    /// collider, so both hold the preset's stiffness.
    /// </summary>
    private static void ApplyFrictionCurves(RCC_WheelCollider w) {
        w.orgForwardStiffness = w.forwardFrictionCurve.stiffness;
        w.orgSidewaysStiffness = w.sidewaysFrictionCurve.stiffness;
        w.wheelCollider.forwardFriction = w.forwardFrictionCurve;
        w.wheelCollider.sidewaysFriction = w.sidewaysFrictionCurve;
    }
    #endregion

    /// <summary>
    /// Serialized for each racer in the asset. The three digits feed the generated AI texture.
    /// </summary>
    [System.Serializable]
    public struct AIRacer {
        public string name;
        public int carID;

        [Header("Digits")]
        public int carDigit1;
        public int carDigit2;
        public int carDigit3;

        [Header("Customization")]
        public int indexWheels;
        public int indexBodyColor;
        public int indexWindowColor;
        public int indexDecalColor;

        [Header("Misc")]
        public float racingMaxSpeed;

        /// <summary>
        /// The cache is not serialized and lives in whichever copy of the struct reads it. Copies
        /// taken before the first read, such as one passed by value, each build their own texture.
        /// </summary>
        private Texture2D _aiTex;
        public  Texture2D aiTex {
            get {
                if (_aiTex == null) _aiTex = CarCustomization.I.GetAITexture(carDigit1, carDigit2, carDigit3);

                return _aiTex;
            }
        }
    }

    [System.Serializable]
    public struct PlayerCar {
        public GameObject prefab;
    }
}
