using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CarsTests : System.IDisposable {
    public CarsTests() {
        // Prefs live in one static dictionary across tests, so clearing them first lets the
        // selection, locks and saved looks start from their defaults.
        PlayerPrefs.DeleteAll();
        Application.isPlaying = true;
        SceneBuilder.Build();
        new GameObject("Utility").AddComponent<Utility>();
    }

    public void Dispose() {
        Application.Quit();
    }

    private static CarInfo Spawn(int saveID) {
        return Object.Instantiate(Cars.I.GetPlayerCar(saveID)).GetComponent<CarInfo>();
    }

    private static Color Colour(int i) {
        return CarCustomization.I.colors[i].color;
    }

    /// <summary>
    /// The first read through materials gives the renderer its own copy of each material; later
    /// reads return those same copies, so values set through earlier reads are seen here.
    /// </summary>
    private static Material Body(CarInfo car) {
        return car.bodyMR.materials[car.bodyMatIndex];
    }

    [Fact]
    public void CatalogueLoadsInPlayAndUnloadsOnQuit() {
        Assert.NotNull(Cars.I);

        // After Quit, Cars.I must read as null, and outside play a new Utility must not load the
        // catalogue again.
        Application.Quit();
        Assert.Null(Cars.I);

        Application.isPlaying = false;
        new GameObject("Utility").AddComponent<Utility>();
        Assert.Null(Cars.I);
    }

    [Fact]
    public void LookUpsFindCarsBySaveIDAndFallBackToTheFirst() {
        Assert.Equal(80, Cars.I.GetPlayerCar(80).GetComponent<CarInfo>().saveID);
        Assert.Equal(72, Cars.I.GetCar(90).GetComponent<CarInfo>().saveID);
        Assert.Equal("Blaze", Cars.I.GetAIRacer(1).name);

        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try {
            Assert.Same(Cars.I.playerCars[0].prefab, Cars.I.GetCar(5));
            Assert.Same(Cars.I.playerCars[0].prefab, Cars.I.GetPlayerCar(5));
        }
        finally {
            System.Console.SetOut(console);
        }
        Assert.Contains("Couldn't find AI Car", log.ToString());
        Assert.Contains("Couldn't find selected Playercar (5)", log.ToString());
    }

    [Fact]
    public void OnlySaveIDsZeroAndElevenAreUnlockedWithoutCarUnlock() {
        // Save IDs 0 and 11 count as unlocked from the start, even though no car in the scene uses
        // 11.
        Assert.False(Cars.CarLocked(0));
        Assert.False(Cars.CarLocked(11));
        Assert.True(Cars.CarLocked(72));

        Cars.CarUnlock(72);
        Assert.False(Cars.CarLocked(72));
    }

    [Fact]
    public void SelectedCarIsStoredAndFoundByIndex() {
        Assert.Equal(0, Cars.GetSelectedCarID());

        Cars.SetSelectedCarID(80);
        Assert.Equal(80, Cars.GetSelectedCarID());
        // 80 is the third entry of playerCars, hence index 2; 44 matches no save ID, and the
        // expected index falls back to 0.
        Assert.Equal(2, Cars.GetSelectedCarIndex());

        Cars.SetSelectedCarID(44);
        Assert.Equal(0, Cars.GetSelectedCarIndex());
    }

    [Fact]
    public void PresetsClampTheSettingsAndReachTheWheelColliders() {
        // A spawned copy is used because only Instantiate's second Awake fills allWheelColliders
        // with the four wheel colliders.
        RCC_CarControllerV3 cc = Spawn(0).cc;
        Cars.ApplyCarBehaviourSetting(cc, CarBehaviourType.SemiArcade);
        Assert.All(cc.allWheelColliders, w => Assert.Equal(2f, w.wheelCollider.sidewaysFriction.extremumValue));

        // Arcade is expected to lift a front value of 3000 to 50000 but to leave 60000 alone, so
        // 50000 acts as a floor rather than a fixed value.
        cc.antiRollFrontHorizontal = 3000f;
        cc.antiRollRearHorizontal  = 60000f;
        Cars.ApplyCarBehaviourSetting(cc, CarBehaviourType.Arcade);
        Assert.Equal(50000f, cc.antiRollFrontHorizontal);
        Assert.Equal(60000f, cc.antiRollRearHorizontal);

        cc.driveType = RCC_CarControllerV3.DriveType.FWD;
        Cars.ApplyCarBehaviourSetting(cc, CarBehaviourType.Drift);
        Assert.False(cc.steeringHelper || cc.tractionHelper || cc.ABS || cc.ESP || cc.TCS);
        Assert.Equal(RCC_CarControllerV3.DriveType.RWD, cc.driveType);
        Assert.Equal(4, cc.allWheelColliders.Length);
        Assert.All(cc.allWheelColliders, w => {
            Assert.Equal(.25f, w.wheelCollider.forwardFriction.extremumSlip);
            Assert.Equal(.75f, w.wheelCollider.sidewaysFriction.asymptoteValue);
            Assert.Equal(1f, w.orgForwardStiffness);
            Assert.Equal(1f, w.orgSidewaysStiffness);
        });
    }

    [Fact]
    public void CustomizationIsSavedOnOneSpawnAndRestoredOnAnother() {
        CarInfo garage = Spawn(72);
        garage.SetBodyColor(Colour(2));
        garage.SetWindowColor(Colour(3));
        garage.SetDecal(1);
        garage.SetDecalColor(Colour(1));
        garage.SetWheels(CarCustomization.I.wheels[1].prefab, 1);

        CarInfo car = Spawn(72);
        // This is read before ApplyCustomization, while the window material is still
        // SceneBuilder's Window with alpha .5. The expected window color is therefore (0, 0, 1,
        // .5), not the saved opaque blue.
        Color window = Colour(3);
        window.a = car.windowMR.materials[car.windowMatIndex].color.a;
        car.ApplyCustomization();

        Assert.Equal(Colour(2), Body(car).GetColor("_Color0"));
        // With red, the expected shades are (1, .1, .1, 1) toward white at .1 and (.5, 0, 0, 1)
        // toward black at .5.
        Assert.Equal(Color.Lerp(Colour(2), Color.white, .1f), Body(car).GetColor("_Color1"));
        Assert.Equal(Color.Lerp(Colour(2), Color.black, .5f), Body(car).GetColor("_Color2"));
        Assert.Same(CarCustomization.I.decals[1].tex, Body(car).GetTexture("_DecalTex1"));
        Assert.Equal(Colour(1), Body(car).GetColor("_DecalColor1"));
        Assert.Equal("Glass", car.windowMR.materials[car.windowMatIndex].name);
        Assert.Equal(window, car.windowMR.materials[car.windowMatIndex].color);
        Assert.All(new[] { car.wheelFL, car.wheelFR, car.wheelRL, car.wheelRR }, w => Assert.Equal("Offroad", w.name));
    }

    [Fact]
    public void SetupAIDressesTheRacerNumbersItAndSavesNothing() {
        foreach (Cars.AIRacer racer in Cars.I.aiRacers) {
            CarInfo car = Object.Instantiate(Cars.I.GetCar(racer.carID)).GetComponent<CarInfo>();
            car.SetupAI(racer, 0);

            Assert.Equal(racer.name, car.name);
            Assert.Equal(Colour(racer.indexBodyColor), Body(car).GetColor("_Color0"));
            Assert.Equal(Colour(racer.indexDecalColor), Body(car).GetColor("_DecalColor1"));
            Assert.Equal(CarCustomization.I.wheels[racer.indexWheels].prefab.name, car.wheelFL.name);

            Texture2D number = (Texture2D)Body(car).GetTexture("_DecalTex2");
            // Ace, on car 72, expects the digits 4, 0, 7, and Blaze, on car 80, expects no number
            // texture. The number is three 4-pixel digits wide, so x = 0, 4 and 8 sample the left
            // column of each digit.
            if (car.saveID == 80) Assert.Null(number);
            else {
                int[] digits = { racer.carDigit1, racer.carDigit2, racer.carDigit3 };
                for (int i = 0; i < 3; i++) Assert.Equal(CarCustomization.I.digits[digits[i]].GetPixel(0, 0), number.GetPixel(i * number.width / 3, 0));
            }

            Assert.All(new[] { "BodyColor", "WindowColor", "Decal", "DecalColor", "Wheels" }, k => Assert.False(PlayerPrefs.HasKey("Car_" + car.saveID + "_" + k)));
        }
    }

    [Fact]
    public void UpgradesMultiplyTheStatsSwapTheChassisAndUnlockPerLevel() {
        CarInfo car = Spawn(0);
        CarCustomization.Upgrade u = CarCustomization.I.upgrades[2];
        // The baselines are read first. For Hatch at level 2, the expected values are about 216
        // top speed, 1080 mass, 2800 torque, .6 traction and .55 steer helper.
        float speed = car.cc.maxspeed, mass = car.cc.GetComponent<Rigidbody>().mass, torque = car.cc.engineTorque;
        float traction = car.cc.tractionHelperStrength, steer = car.cc.steerHelperAngularVelStrength;
        GameObject oldChassis = car.chassis;

        car.ApplyUpgrade(2);
        Assert.Equal(speed * u.topSpeedMultiplier, car.cc.maxspeed);
        Assert.Equal(mass * u.wheightMultiplier, car.cc.GetComponent<Rigidbody>().mass);
        Assert.Equal(torque * u.accelerationMultiplier, car.cc.engineTorque);
        Assert.Equal(traction * u.tractionMultiplier, car.cc.tractionHelperStrength);
        Assert.Equal(steer * u.steerHelperMultiplier, car.cc.steerHelperAngularVelStrength);
        // The overloaded == is needed here. The destroyed chassis is still a live C# reference, so
        // Assert.Null, which compares as object, would fail.
        Assert.True(oldChassis == null);
        Assert.Equal(u.chassis.name, car.chassis.name);
        Assert.Same(car.transform, car.chassis.transform.parent);

        Assert.False(car.IsUpgradeLevelLocked(0));
        Assert.True(car.IsUpgradeLevelLocked(2));
        car.UpgradeLevelUnlock(2);
        Assert.False(car.IsUpgradeLevelLocked(2));

        car.SetCurrentUpgradeLevel(1);
        Assert.Equal(1, car.GetCurrentUpgradeLevel());
    }

    [Fact]
    public void NitroFollowsNitroUnlock() {
        CarInfo car = Spawn(0);
        car.ApplyUpgrade(0);
        Assert.False(car.cc.useNOS);

        car.NitroUnlock();
        car.ApplyUpgrade(0);
        Assert.True(car.cc.useNOS);
    }

    [Fact]
    public void CarDigitsDefaultToOneZeroZero() {
        Assert.Equal(new[] { 1, 0, 0 }, CarInfo.GetCarDigits());

        // The digits are stored as one string, with underscores between them.
        CarInfo.SetCarDigits("3_7_2");
        Assert.Equal(new[] { 3, 7, 2 }, CarInfo.GetCarDigits());
    }

    [Fact]
    public void WheelMeshMergerDrawsEachNewWheelAsOneMesh() {
        CarInfo car = Spawn(72);
        car.ApplyCustomization();

        Assert.All(new[] { car.wheelFL, car.wheelFR, car.wheelRL, car.wheelRR }, wheel => {
            Vector3[] merged = wheel.GetComponent<MeshFilter>().sharedMesh.vertices;
            // The six vertices are the Tire's three and the Rim's three; merged[3] is the rim's
            // origin vertex moved by its .1 x offset. Skip(1) drops the wheel's own renderer,
            // which comes first because a game object's components are listed before its
            // children's.
            Assert.Equal(6, merged.Length);
            Assert.Equal(.1f, merged[3].x, 4);
            Assert.True(wheel.GetComponent<MeshRenderer>().enabled);
            Assert.All(wheel.GetComponentsInChildren<MeshRenderer>().Skip(1), part => Assert.False(part.enabled));
        });
    }

    [Fact]
    public void AColourOutsideTheCatalogueIsStoredAsMinusOneAndRestoredAsTheFallback() {
        Color unknown = new Color(.1f, .2f, .3f);
        Assert.Equal(-1, CarCustomization.I.GetColorIndex(unknown));

        // The color is saved through one copy and read through another, since both share save ID
        // 0. An unknown color is stored as -1, and restoring it gives colors[0], white.
        Spawn(0).SetBodyColor(unknown);
        Assert.Equal(-1, Spawn(0).GetBodyColorIndex());

        CarInfo car = Spawn(0);
        car.ApplyCustomization();
        Assert.Equal(Colour(0), Body(car).GetColor("_Color0"));
    }
}
