// The engine's part: enters play, loads the scene, starts the game, plays the garage and the race
// start, and quits.
using UnityEngine;

Application.isPlaying = true;
SceneBuilder.Build();
new GameObject("Utility").AddComponent<Utility>();

// The garage: selects the Roadster and saves a red body and the Offroad wheels for it.
Cars.SetSelectedCarID(72);
CarInfo garage = Object.Instantiate(Cars.I.GetPlayerCar(Cars.GetSelectedCarID())).GetComponent<CarInfo>();
garage.SetBodyColor(CarCustomization.I.colors[2].color);
garage.SetWheels(CarCustomization.I.wheels[1].prefab, 1);
Object.Destroy(garage.gameObject);

// The race: the selected player car with its saved looks, then the AI racers.
Cars.currentCarInfo = Object.Instantiate(Cars.I.GetPlayerCar(Cars.GetSelectedCarID())).GetComponent<CarInfo>();
Cars.currentCarInfo.ApplyCustomization();
Cars.ApplyCarBehaviourSetting(Cars.currentCarInfo.cc, CarBehaviourType.Racing);
Print(Cars.currentCarInfo, Cars.currentCarInfo.GetCurrentUpgradeLevel());

foreach (Cars.AIRacer racer in Cars.I.aiRacers) {
    CarInfo ai = Object.Instantiate(Cars.I.GetCar(racer.carID)).GetComponent<CarInfo>();
    ai.SetupAI(racer, 2);
    Print(ai, System.Array.FindIndex(CarCustomization.I.upgrades, u => u.chassis.name == ai.chassis.name));
}

Application.Quit();
System.Console.WriteLine("Car catalogue loaded after quit: " + (Cars.I != null));

static void Print(CarInfo car, int upgradeLevel) {
    System.Console.WriteLine(car.name + ": body " + car.bodyMR.materials[car.bodyMatIndex].GetColor("_Color0") + ", wheels " + car.wheelFL.name
        + ", upgrade level " + upgradeLevel + ", top speed " + car.cc.maxspeed + ", nitro " + car.cc.useNOS);
}
