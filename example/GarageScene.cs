// The engine's part: the Garage scene, made in code as the scene file would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the Garage scene entirely in code: the shared sounds, the car list, the map and
    /// upgrade panels, the garage controls and the scene triggers, all wired together by field name
    /// through Set.
    /// </summary>
    public static class GarageScene
    {
        /// <summary>The sound manager with its car sound sets and holder prefabs; the garage and the maps share it.</summary>
        public static SoundsManager Sounds(Transform prefabs)
        {
            // The car sound object is parented under the prefab root, so it acts as a template
            // rather than a live object in the scene.
            var carSound = Obj("Car Sound", prefabs, typeof(CarSound));
            var sets = new List<CarSoundSet>();
            // Two sets are built, numbered from 1, so their clips are named "Start 1", "Idle 1"
            // and so on, then "Start 2" and so on.
            for (int i = 1; i <= 2; i++)
            {
                sets.Add(new CarSoundSet { startEngine = Clip("Start " + i, 2), idleEngine = Clip("Idle " + i, 1), acceleration = Clip("Acceleration " + i, 1.5f), firstStart = Clip("First Start " + i, 1), blippingTime = 0.5f });
            }
            // The car sound template starts with the first set; the map's engine-start check looks
            // for the clip named "Start 1".
            carSound.GetComponent<CarSound>().soundSet = sets[0];
            var holder = Obj("Sound Holder", prefabs, typeof(SoundHolder));
            var holder3D = Obj("Sound Holder 3D", prefabs, typeof(SoundHolder));
            // A spatialBlend of 1 makes the AudioSource fully 3D, and this is the only difference
            // between the two holder templates.
            holder3D.GetComponent<AudioSource>().spatialBlend = 1;
            // Set assigns each named field of the new SoundsManager from the value that follows
            // its name and returns the component.
            return Set(Obj("SoundsManager").AddComponent<SoundsManager>(), "soundsCars", sets, "carSound", carSound, "soundHolder", holder, "soundHolder3D", holder3D);
        }

        public static void Build()
        {
            var prefabs = PrefabRoot();
            var cars = Cars.Make(prefabs, out var textCar);
            // One stage-icon template under the prefab root is shared by all seven upgrade
            // buttons.
            var iconStage = Obj("Icon Stage", prefabs, typeof(Image));

            var ui = Obj("UI");
            Text("txt Level", Obj("Button Level", ui.transform).transform);
            var upgrade = Obj("Panel Upgrade", ui.transform);
            var maps = Obj("Panel Maps", ui.transform);
            Text("txtLevels", maps.transform);
            // The map buttons sit in a Horizontal Group nested inside a Vertical Group on the maps
            // panel.
            var row = Obj("Horizontal Group", Obj("Vertical Group", maps.transform).transform);
            var mapIcons = new[] { Art("Map 1"), Art("Map 2"), Art("Map 3") };
            for (int i = 0; i < 3; i++)
            {
                // map is declared before the button exists so the click lambda can capture it; it
                // is assigned on the next line, before any click can happen, and each pass of the
                // loop has its own map.
                BtnMap map = null;
                // Buttons are named "Btn Map", then "Btn Map (1)" and "Btn Map (2)".
                var btn = Buttons.Add(i == 0 ? "Btn Map" : "Btn Map (" + i + ")", row.transform, () => map.OnClick());
                map = btn.AddComponent<BtnMap>();
                Text("txt Title Map", btn.transform);
                map.txtPrice = Text("txt Price", btn.transform).gameObject;
                map.iconLock = Obj("Icon Lock", btn.transform);
                map.outline = Obj("Outline", btn.transform).AddComponent<Image>();
                map.iconMap = Obj("Icon Map", btn.transform).AddComponent<Image>();
                // Icon i goes to button i, so the icon order must match the map order, and
                // priceMaps below follows the same order.
                map.iconMap.sprite = mapIcons[i];
                map.selectedBorder = Obj("Selected Border", btn.transform);
                Set(map, "lockColor", new Color(0.4f, 0.4f, 0.4f), "unlockColor", Color.white);
            }
            // The "coming soon" slot is added after the three maps and has no click handler.
            Obj("Btn Map Coming Soon", row.transform);

            // The Garage must exist before any of its methods are passed as click handlers,
            // because each method group binds to this instance.
            var garage = Obj("Garage").AddComponent<Garage>();
            Text("txt Garage", Buttons.Add("Btn Garage", maps.transform, garage.OpenGarage).transform);

            var parts = new[] { "Engine", "Stabs", "Transmission", "FuelTank", "Armor", "Weapon", "Wheel" };
            for (int i = 0; i < parts.Length; i++)
            {
                // A for loop shares one i across all passes, so without this copy every click
                // would read i after the loop ends, which is 7.
                int index = i;
                BtnUpgradeCar buc = null;
                var btn = Buttons.Add("Btn " + parts[i], upgrade.transform, () => buc.OnClick(index));
                Obj("Icon", btn.transform, typeof(Image));
                var stages = Obj("Stages", btn.transform);
                buc = Set(btn.AddComponent<BtnUpgradeCar>(), "name", (BtnUpgradeCar.PartName)i, "holderStages", stages.transform, "txtPrice", Text("txt Price", btn.transform),
                    "colorUpgraded", new Color32(255, 200, 0, 255), "iconStage", iconStage, "sound", Clip("Upgrade", 0.5f));
            }

            // -1 switches to the previous car and +1 to the next.
            var switchButtons = new[] { Buttons.Add("Btn Left", ui.transform, () => garage.SwitchCar(-1)), Buttons.Add("Btn Right", ui.transform, () => garage.SwitchCar(1)) };
            Buttons.Add("Btn Maps", upgrade.transform, garage.OpenMaps);
            Buttons.Add("Btn Go", ui.transform, garage.GOOO);
            var iconBtnMaps = Obj("Icon Maps", ui.transform).AddComponent<Image>();
            var iconBlood = Buttons.Add("Btn Blood", ui.transform, garage.SwitchColorBlood).GetComponent<Image>();
            var soundCrossOut = Obj("Cross Out", Buttons.Add("Btn Sound", ui.transform, garage.SoundEnableSwitch).transform).AddComponent<Image>();
            // pointSpawnCar has no parent and sits at y = 1.5, the same height as the trigger
            // boxes below.
            Set(garage, "cars", cars, "textox", textCar, "iconsBlood", new[] { Art("Blood Black"), Art("Blood Red") },
                "pointSpawnCar", Obj("Point Spawn Car", null, new Vector3(0, 1.5f)).transform, "txtCoins", Text("txt Coins", ui.transform),
                "p_Upgrade", upgrade, "p_Maps", maps, "iconUnlock", Obj("Icon Unlock", ui.transform), "btnsSwithcCar", switchButtons,
                "iconBtnMaps", iconBtnMaps, "iconBlood", iconBlood, "soundCrossOut", soundCrossOut);

            Obj("Car Platform", null, typeof(Animator));
            // Where a car comes to rest its engine starts (a preview clangs); where cars slide out they end.
            Set(Trigger("Sound Launcher", null, new Vector3(0, 1.5f), new Vector2(1, 4)).AddComponent<SoundLauncher>(), "clang", Clip("Clang", 0.5f));
            // The two destroyers sit 17 units to either side of the origin, so a car sliding off
            // either side is removed.
            Trigger("Car Destroyer Left", null, new Vector3(-17, 1.5f), new Vector2(1, 4)).AddComponent<CarDestroyer>();
            Trigger("Car Destroyer Right", null, new Vector3(17, 1.5f), new Vector2(1, 4)).AddComponent<CarDestroyer>();
            // Map prices follow the icon order, so the first map costs 0.
            Set(Obj("Maps").AddComponent<Maps>(), "priceMaps", new[] { 0, 300, 600 });
            // The returned SoundsManager is not kept here, because the object it builds stays in
            // the scene.
            Sounds(prefabs);
            Obj("Language").AddComponent<Language>();
        }
    }
}
