using UnityEngine;

/// <summary>
/// Applies saved or AI-chosen looks and upgrades to one car. Every saved value lives in PlayerPrefs
/// under keys built from saveID, so two cars that share a saveID share every setting.
/// </summary>
public class CarInfo : MonoBehaviour {
    public int saveID;
    public string iapID;

    public int carCost;

    [HideInInspector] public RCC_CarControllerV3 cc;

    public MeshRenderer bodyMR;
    public int bodyMatIndex;

    public MeshRenderer windowMR;
    public int windowMatIndex;

    public GameObject chassis;

    public GameObject wheelFL;
    public GameObject wheelFR;
    public GameObject wheelRL;
    public GameObject wheelRR;

    public GameObject[] engineUpgrades;

    void Awake() {
        cc = GetComponent<RCC_CarControllerV3>();
    }

    private Texture2D aiTex;

    /// <summary>
    /// Dresses an opponent without writing to PlayerPrefs. Every setter gets save false, and
    /// SetWheels gets index -1.
    /// </summary>
    public void SetupAI(Cars.AIRacer r, int diff) {
        name                    = r.name;

        SetWheels(CarCustomization.I.wheels[r.indexWheels].prefab, -1);

        SetBodyColor(CarCustomization.I.colors[r.indexBodyColor].color, false);

        if (saveID != 80) { // Unique AI Tex for Citania
            bodyMR.materials[bodyMatIndex].SetTexture("_DecalTex2", r.aiTex);
        }

        SetWindowColor(CarCustomization.I.colors[r.indexWindowColor].color, false);
        SetSkidColor(CarCustomization.I.colors[Random.Range(0, CarCustomization.I.colors.Length)].color, false);

        SetDecal(Random.Range(0, CarCustomization.I.decals.Length), false);
        SetDecalColor(CarCustomization.I.colors[r.indexDecalColor].color, false);

        if (GetComponent<WheelMeshMerger>() != null) GetComponent<WheelMeshMerger>().CombineWheelMeshes();

        // Random.value is 0..1, so diff 3 gives a level from 0 to 3, with 0 and 3 each half as
        // likely as 1 or 2. diff must stay below upgrades.Length because it indexes the upgrades.
        ApplyUpgrade(Mathf.RoundToInt(diff * Random.value));
    }

    /// <summary>
    /// colors[0] is the fallback for any color that was never saved for this car.
    /// </summary>
    public void ApplyCustomization() {
        SetBodyColor(GetBodyColor(CarCustomization.I.colors[0].color), false);
        SetWindowColor(GetWindowColor(CarCustomization.I.colors[0].color), false);
        SetWheels(GetWheels());
        SetSkidColor(GetSkidColor(CarCustomization.I.colors[0].color), false);
        SetDecalColor(GetDecalColor(CarCustomization.I.colors[0].color), false);
        SetDecal(GetDecalIndex(), false);

        if (GetComponent<WheelMeshMerger>() != null) GetComponent<WheelMeshMerger>().CombineWheelMeshes();

        ApplyUpgrade(GetCurrentUpgradeLevel());
    }

    /// <summary>
    /// Multiplies the current stats, so calls compound. Two calls with topSpeedMultiplier 1.1 give
    /// 1.21 times the prefab speed, so call this once per spawned car.
    /// </summary>
    public void ApplyUpgrade(int i) {
        // Engine Upgrade
        cc.maxspeed       *= CarCustomization.I.upgrades[i].topSpeedMultiplier;
        cc.GetComponent<Rigidbody>().mass *= CarCustomization.I.upgrades[i].wheightMultiplier;
        cc.engineTorque   *= CarCustomization.I.upgrades[i].accelerationMultiplier;
        cc.tractionHelperStrength *= CarCustomization.I.upgrades[i].tractionMultiplier;
        cc.steerHelperAngularVelStrength *= CarCustomization.I.upgrades[i].steerHelperMultiplier;
        // Nitro
        cc.useNOS         = NitroUnlocked();
        // Replace Chassis
        ReplaceChassis(defaultEngineUpgrade ? CarCustomization.I.upgrades[i].chassis : engineUpgrades[i]);
    }

    public int nitroUnlockCost = 1000;

    public string carName      = "CarName";
    public bool switchChassisModel = true;
    public bool defaultEngineUpgrade = true;
    public float carStrength = 1f;

    public bool switchableWheelModels = true;

    /// <summary>
    /// The new chassis always gets unit local scale, whatever scale the old one had.
    /// </summary>
    public void ReplaceChassis(GameObject c) {
        if (!switchChassisModel) {
            return;
        }

        GameObject g = Instantiate(c);
        g.transform.parent        = chassis.transform.parent;
        g.transform.localPosition = chassis.transform.localPosition;
        g.transform.localRotation = chassis.transform.localRotation;
        g.transform.localScale    = Vector3.one;

        // Destroy is deferred to the end of the frame, so the old chassis still exists until then.
        Destroy(chassis);

        chassis = g;
    }

    public void SetBodyColor(Color c, bool save = true) {
        bodyMR.materials[bodyMatIndex].SetColor("_Color0", c);
        // _Color1 is moved 10% toward white and _Color2 50% toward black. For pure red (1,0,0)
        // that gives (1,0.1,0.1) and (0.5,0,0).
        bodyMR.materials[bodyMatIndex].SetColor("_Color1", Color.Lerp(c, Color.white, 0.1f));
        bodyMR.materials[bodyMatIndex].SetColor("_Color2", Color.Lerp(c, Color.black, 0.5f));

        if (save) PlayerPrefs.SetInt("Car_" + saveID + "_BodyColor", CarCustomization.I.GetColorIndex(c));
    }

    private Color GetBodyColor(Color fallback) {
        if (PlayerPrefs.HasKey("Car_" + saveID + "_BodyColor")) {
            int i = PlayerPrefs.GetInt("Car_" + saveID + "_BodyColor");

            // A stored -1 means no saved choice and yields the fallback.
            if (i != -1) return CarCustomization.I.colors[i].color;
            else         return fallback;
        }

        return fallback;
    }

    public int GetBodyColorIndex() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_BodyColor", 0);
    }
    public int GetWindowColorIndex() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_WindowColor", 0);
    }
    public int GetDecalIndex() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_Decal", 0);
    }

    public void SetDecal(int i, bool save = true) {
        bodyMR.materials[bodyMatIndex].SetTexture("_DecalTex1", CarCustomization.I.decals[i].tex);

        if (save) PlayerPrefs.SetInt("Car_" + saveID + "_Decal", i);
    }

    public int GetDecalColorIndex() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_DecalColor", 0);
    }

    public void SetDecalColor(Color c, bool save = true) {
        bodyMR.materials[bodyMatIndex].SetColor("_DecalColor1", c);

        if (save) PlayerPrefs.SetInt("Car_" + saveID + "_DecalColor", CarCustomization.I.GetColorIndex(c));
    }

    private Color GetDecalColor(Color fallback) {
        if (PlayerPrefs.HasKey("Car_" + saveID + "_DecalColor")) {
            int i = PlayerPrefs.GetInt("Car_" + saveID + "_DecalColor");

            if (i != -1) return CarCustomization.I.colors[i].color;
            else         return fallback;
        }

        return fallback;
    }

    public void SetWindowColor(Color c, bool save = true) {
        Color fadedC = c;
        // The alpha is read before the material is swapped below, so the tint takes the alpha of
        // the window material present before the swap.
        fadedC.a     = windowMR.materials[windowMatIndex].color.a;

        Material[] m = windowMR.materials;
        m[windowMatIndex] = CarEffects.I.glassMaterials[0];
        windowMR.materials = m;
        windowMR.materials[windowMatIndex].color = fadedC;

        if (save) PlayerPrefs.SetInt("Car_" + saveID + "_WindowColor", CarCustomization.I.GetColorIndex(c));
    }

    private Color GetWindowColor(Color fallback) {
        if (PlayerPrefs.HasKey("Car_" + saveID + "_WindowColor")) {
            int i = PlayerPrefs.GetInt("Car_" + saveID + "_WindowColor");

            if (i != -1) return CarCustomization.I.colors[i].color;
            else         return fallback;
        }

        return fallback;
    }

    public void SetSkidColor(Color c, bool save = true) {
    }

    private Color GetSkidColor(Color fallback) {
        return CarCustomization.I.colors[0].color;
    }

    public void SetWheels(GameObject w, int i = -1) {
        if (!switchableWheelModels) {
            return;
        }

        var car_CC = GetComponent<RCC_CarControllerV3>();

        // All four main wheels take their scale from the rear-right collider radius. Extra wheels
        // use the radius of their own collider.
        wheelFL = ReplaceWheel(wheelFL, Instantiate(w), Vector3.one * car_CC.RearRightWheelCollider.GetComponent<WheelCollider>().radius);
        wheelFR = ReplaceWheel(wheelFR, Instantiate(w), Vector3.one * car_CC.RearRightWheelCollider.GetComponent<WheelCollider>().radius);
        wheelRL = ReplaceWheel(wheelRL, Instantiate(w), Vector3.one * car_CC.RearRightWheelCollider.GetComponent<WheelCollider>().radius);
        wheelRR = ReplaceWheel(wheelRR, Instantiate(w), Vector3.one * car_CC.RearRightWheelCollider.GetComponent<WheelCollider>().radius);

        for (int j = 0; j < car_CC.extraWheels.Length; j++) {
            ReplaceWheel(car_CC.extraWheels[j].wheelModel.GetChild(0).gameObject, Instantiate(w), Vector3.one * car_CC.extraWheels[j].GetComponent<WheelCollider>().radius);
        }

        // -1 applies the wheels without saving the choice.
        if (i != -1) PlayerPrefs.SetInt("Car_" + saveID + "_Wheels", i);
    }

    private GameObject ReplaceWheel(GameObject original, GameObject replacement, Vector3 scale) {
        replacement.transform.parent        = original.transform.parent;
        replacement.transform.localPosition = original.transform.localPosition;
        replacement.transform.localRotation = original.transform.localRotation;
        replacement.transform.localScale    = scale;

        // DestroyImmediate removes the old wheel at once, so it is gone before the wheel mesh
        // combine in the callers runs later in the same frame.
        DestroyImmediate(original);

        return replacement;
    }

    private GameObject GetWheels() {
        return CarCustomization.I.wheels[PlayerPrefs.GetInt("Car_" + saveID + "_Wheels", 0)].prefab;
    }

    public int GetWheelIndex() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_Wheels", 0);
    }

    public static void SetCarDigits(string digits) {
        PlayerPrefs.SetString("Player_Digits", digits);
    }

    /// <summary>
    /// Expects three integers joined by underscores; for example "3_7_2" gives {3,7,2}. Fewer parts
    /// or a non-number throws.
    /// </summary>
    public static int[] GetCarDigits() {
        int[] digits = new int[3] { 1, 0, 0 };

        string[] s = PlayerPrefs.GetString("Player_Digits", "1_0_0").Split('_');

        digits[0] = int.Parse(s[0]);
        digits[1] = int.Parse(s[1]);
        digits[2] = int.Parse(s[2]);

        return digits;
    }

    public int GetCurrentUpgradeLevel() {
        return PlayerPrefs.GetInt("Car_" + saveID + "_UpgradeLevel", 0);
    }
    /// <summary>
    /// Only stores the level and refreshes nitro and chassis. The stat multipliers are applied by
    /// ApplyUpgrade.
    /// </summary>
    public void SetCurrentUpgradeLevel(int i) {
        PlayerPrefs.SetInt("Car_" + saveID + "_UpgradeLevel", i);
        // Nitro
        cc.useNOS = NitroUnlocked();
        // Replace Chassis
        ReplaceChassis(defaultEngineUpgrade ? CarCustomization.I.upgrades[i].chassis : engineUpgrades[i]);
    }

    /// <summary>
    /// Level 0 is never locked. Unlock flags use the key with the level appended, such as
    /// "Car_5_UpgradeLevel2", which is separate from the current-level key "Car_5_UpgradeLevel".
    /// </summary>
    public bool IsUpgradeLevelLocked(int i) {
        return i != 0 && PlayerPrefs.GetInt("Car_" + saveID + "_UpgradeLevel" + i, 0) == 0;
    }

    public void UpgradeLevelUnlock(int i) {
        PlayerPrefs.SetInt("Car_" + saveID + "_UpgradeLevel" + i, 1);
    }

    // Nitro
    public bool NitroUnlocked() {
        return PlayerPrefs.GetInt("Car_Nitro" + saveID, 0) == 1;
    }

    public void NitroUnlock() {
        PlayerPrefs.SetInt("Car_Nitro" + saveID, 1);
    }
}
