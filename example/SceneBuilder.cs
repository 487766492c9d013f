// The host's part: builds in code the scene that the engine would load, with blank placeholder art
// (plain textures and three-point meshes), and places the Cars asset in Resources.
using System.Linq;
using UnityEngine;

public static class SceneBuilder {
    public static void Build() {
        // Window and Glass copy Body and set only _Color; Window's alpha of .5 is what a spawned
        // car's window material starts with.
        Material body   = new Material(Shader.Find("Standard")) { name = "Body" };
        Material window = new Material(body) { name = "Window", color = new Color(1f, 1f, 1f, .5f) };
        Material glass  = new Material(body) { name = "Glass", color = new Color(.8f, .9f, 1f, .3f) };

        CarCustomization cc = new GameObject("CarCustomization").AddComponent<CarCustomization>();
        // Callers pick colors by index: 0 is white, 1 black, 2 red and 3 blue.
        cc.colors   = new[] { Color.white, Color.black, new Color(1f, 0f, 0f), new Color(0f, 0f, 1f) }.Select(c => new CarCustomization.CarColor { color = c }).ToArray();
        cc.wheels   = new[] { Wheel("Sport", body), Wheel("Offroad", body) }.Select(w => new CarCustomization.Wheel { prefab = w }).ToArray();
        cc.decals   = new[] { Plain("Stripes", Color.black), Plain("Flames", Color.white) }.Select(t => new CarCustomization.Decal { tex = t }).ToArray();
        // Level i scales by 1 + .1i, 1 - .05i, 1 + .2i, 1 + .1i and 1 + .05i. Level 2 therefore
        // gives 1.2, .9, 1.4, 1.2 and 1.1, and Hatch's top speed of 180 becomes 216.
        cc.upgrades = Enumerable.Range(0, 3).Select(i => new CarCustomization.Upgrade {
            topSpeedMultiplier = 1f + .1f * i, wheightMultiplier = 1f - .05f * i, accelerationMultiplier = 1f + .2f * i,
            tractionMultiplier = 1f + .1f * i, steerHelperMultiplier = 1f + .05f * i, chassis = Part("Level" + i + "Chassis", body, null)
        }).ToArray();
        // Each digit is a plain color (i/10, 1 - i/10, .5); digit 4, for example, is (.4, .6, .5),
        // so any one pixel tells the digits apart.
        cc.digits   = Enumerable.Range(0, 10).Select(i => Plain("Digit" + i, new Color(i / 10f, 1f - i / 10f, .5f))).ToArray();

        new GameObject("CarEffects").AddComponent<CarEffects>().glassMaterials = new[] { glass };

        Cars cars = ScriptableObject.CreateInstance<Cars>();
        cars.playerCars = new[] { Car("Hatch", 0, 180f, false, body, window), Car("Roadster", 72, 240f, true, body, window), Car("Rally", 80, 200f, false, body, window) }
            .Select(p => new Cars.PlayerCar { prefab = p }).ToArray();
        // carID must be one of the save IDs above, and each index must stay within the catalogue:
        // wheels 0 to 1, colors 0 to 3, digits 0 to 9.
        cars.aiRacers = new[] {
            new Cars.AIRacer { name = "Ace", carID = 72, carDigit1 = 4, carDigit2 = 0, carDigit3 = 7, indexWheels = 1, indexBodyColor = 2, indexWindowColor = 1, indexDecalColor = 3, racingMaxSpeed = 230f },
            new Cars.AIRacer { name = "Blaze", carID = 80, carDigit1 = 1, carDigit2 = 2, carDigit3 = 3, indexWheels = 0, indexBodyColor = 3, indexWindowColor = 0, indexDecalColor = 1, racingMaxSpeed = 190f }
        };
        // Place takes the asset out of the living set, so it compares equal to null until
        // Resources.Load of this exact path brings it back.
        Resources.Place("ScriptableObjects/Cars", cars);
    }

    private static GameObject Car(string name, int saveID, float maxspeed, bool mergeWheels, Material body, Material window) {
        GameObject car = new GameObject(name);
        car.AddComponent<Rigidbody>().mass = 1200f;

        // The controller's Awake runs here, before any wheel collider exists, so this template's
        // allWheelColliders stays empty. A copy made by Instantiate runs Awake again on the
        // finished hierarchy and finds all four.
        RCC_CarControllerV3 cc = car.AddComponent<RCC_CarControllerV3>();
        cc.maxspeed = maxspeed;
        cc.engineTorque = 2000f;
        cc.tractionHelperStrength = cc.steerHelperAngularVelStrength = .5f;

        CarInfo info = car.AddComponent<CarInfo>();
        info.saveID   = saveID;
        info.carName  = name;
        info.bodyMR   = Part("Body", body, car.transform).GetComponent<MeshRenderer>();
        info.windowMR = Part("Windows", window, car.transform).GetComponent<MeshRenderer>();
        info.chassis  = Part("Chassis", body, car.transform);

        GameObject[] models = new GameObject[4];
        string[] corners = { "FL", "FR", "RL", "RR" };

        // corners and models share the order FL, FR, RL, RR, and the wheelFL to wheelRR
        // assignments below rely on that order.
        for (int i = 0; i < 4; i++) {
            GameObject collider = new GameObject("WheelCollider" + corners[i]);
            collider.transform.parent = car.transform;
            WheelCollider wc = collider.AddComponent<WheelCollider>();
            wc.radius = .35f;
            wc.forwardFriction = wc.sidewaysFriction = new WheelFrictionCurve { extremumSlip = .4f, extremumValue = 1f, asymptoteSlip = .8f, asymptoteValue = .5f, stiffness = 1f };
            RCC_WheelCollider rcc = collider.AddComponent<RCC_WheelCollider>();
            rcc.carController = cc;
            if (corners[i] == "RR") cc.RearRightWheelCollider = rcc;

            models[i] = Wheel("Wheel" + corners[i], body);
            models[i].transform.parent = car.transform;
        }

        info.wheelFL = models[0];
        info.wheelFR = models[1];
        info.wheelRL = models[2];
        info.wheelRR = models[3];

        // WheelMeshMerger has no Awake, so adding it merges nothing until CombineWheelMeshes is
        // called.
        if (mergeWheels) car.AddComponent<WheelMeshMerger>();

        return car;
    }

    /// <summary>
    /// The Rim sits .1 along x from the Tire, so after merging, the rim's first vertex lands at x =
    /// .1 in wheel space.
    /// </summary>
    private static GameObject Wheel(string name, Material m) {
        GameObject wheel = new GameObject(name);
        Part("Tire", m, wheel.transform);
        Part("Rim", m, wheel.transform).transform.localPosition = new Vector3(.1f, 0f, 0f);

        return wheel;
    }

    private static GameObject Part(string name, Material m, Transform parent) {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, 1f) } };
        g.AddComponent<MeshRenderer>().materials = new[] { m };

        return g;
    }

    private static Texture2D Plain(string name, Color c) {
        Texture2D t = new Texture2D(4, 4) { name = name };
        t.SetPixels(0, 0, 4, 4, Enumerable.Repeat(c, 16).ToArray());

        return t;
    }
}
