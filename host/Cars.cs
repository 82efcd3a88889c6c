// The car prefabs, as the project's car assets would hold them (no meshes: blank renderers and materials).
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each car prefab entirely in code and wires the game's components by field name
    /// through Scenes.Set, so a renamed field in those components breaks the wiring here.
    /// </summary>
    public static class Cars
    {
        /// <summary>
        /// The prefabs in catalogue order (CarCatalogManager.carsArray), rebuilt on every engine reset.
        /// </summary>
        public static GameObject[] Prefabs { get; private set; }

        /// <summary>
        /// Shared neutral colour for wheels, rims, discs and the materials made by Part.
        /// </summary>
        static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);
        /// <summary>
        /// Builds the prefabs and registers them as resources by name (Photon spawns them by name).
        /// </summary>
        public static void Register()
        {
            Scenes.KeepBuilt(Build);
        }

        static void Build()
        {
            // Array position is the catalogue index: Falcon (index 0) is free and owned, and Viper
            // costs 25000 and starts locked.
            Prefabs = new[]
            {
                Car("Falcon", 0, true, 7000f, 200f, 1200f, new Color(0.8f, 0.1f, 0.1f)),
                Car("Viper", 25000, false, 8000f, 240f, 1350f, new Color(0.1f, 0.3f, 0.8f)),
            };
            foreach (GameObject prefab in Prefabs)
            {
                // Each prefab is registered under its GameObject name, the same name passed to
                // Car.
                Engine.RegisterResource(prefab.name, prefab);
            }
        }

        static GameObject Car(string name, int price, bool owned, float rpm, float maxSpeed, float mass, Color paint)
        {
            GameObject car = Engine.CreateAsset(name);
            // Every car prefab carries the "Player" tag.
            car.tag = "Player";
            car.AddComponent<Rigidbody>().mass = mass;
            RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3>();
            controller.maxEngineRPM = rpm;
            controller.maxspeed = maxSpeed;

            // Material slot 0 is the paint and slot 1 the windows, matching the indices set on
            // CarLookManager below; Commands.Show also reads slot 0 as the paint colour.
            MeshRenderer body = Scenes.Child(car, "Body").AddComponent<MeshRenderer>();
            body.materials = new[] { Paint("Paint", paint), Paint("Windows", Color.black) };
            controller.colliderParent = Scenes.Child(car, "Colliders");
            Scenes.Child(controller.colliderParent, "Chassis").AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.2f, 4.2f);

            // Wheel colliders under one parent holding WheelCollidersmanager, in FL, FR, RL, RR order.
            GameObject colliders = Scenes.Child(car, "WheelColliders");
            GameObject models = Scenes.Child(car, "Wheels");
            string[] corners = { "FL", "FR", "RL", "RR" };
            RCC_WheelCollider[] wheels = new RCC_WheelCollider[4];
            Transform[] roots = new Transform[4];
            Transform[] calipers = new Transform[2];
            for (int i = 0; i < 4; i++)
            {
                // Even i is the left side (x -0.72), and i below 2 is the front (z 1.3). Example:
                // i 3 (RR) gives (0.72, 0.3, -1.3).
                Vector3 position = new Vector3(i % 2 == 0 ? -0.72f : 0.72f, 0.3f, i < 2 ? 1.3f : -1.3f);
                GameObject wheel = Scenes.Child(colliders, "Wheel_" + corners[i]);
                wheel.transform.localPosition = position;
                wheel.AddComponent<WheelCollider>();
                wheels[i] = wheel.AddComponent<RCC_WheelCollider>();
                GameObject root = Scenes.Child(models, corners[i]);
                // The visible wheel root sits at the same spot as its collider.
                root.transform.localPosition = position;
                wheels[i].wheelModel = roots[i] = root.transform;
                // Children: the rim kits, then last the brake holder (disc first, caliper second).
                for (int kit = 0; kit < 2; kit++)
                {
                    // Two rim kits per wheel, each with a Hub tagged "rimhub" and an Outer tagged
                    // "outerrim"; only Rims0 stays active, so Commands.Show reports "Rims0" for a
                    // fresh car.
                    GameObject rim = Scenes.Child(Scenes.Child(root, "Rims" + kit), "Rim");
                    Part(rim, "Hub", "rimhub");
                    Part(rim, "Outer", "outerrim");
                    // The rim's parent is the "Rims" + kit object, so the whole kit is toggled.
                    rim.transform.parent.gameObject.SetActive(kit == 0);
                }
                // Brake is created after both rim kits, so it is the root's last child.
                GameObject brake = Scenes.Child(root, "Brake");
                Part(brake, "Disc", "Untagged");
                Transform caliper = Scenes.Child(brake, "Caliper").transform;
                // Only the two front calipers are kept; they become the dyno's wheelBreaks.
                if (i < 2)
                {
                    calipers[i] = caliper;
                }
            }
            controller.FrontLeftWheelCollider = wheels[0];
            controller.FrontRightWheelCollider = wheels[1];
            controller.RearLeftWheelCollider = wheels[2];
            controller.RearRightWheelCollider = wheels[3];
            // The manager sits on the WheelColliders parent, and its four fields take the collider
            // transforms in FL, FR, RL, RR order.
            WheelCollidersmanager wheelsManager = colliders.AddComponent<WheelCollidersmanager>();
            Scenes.Set(wheelsManager, "Wheel_FL", wheels[0].transform);
            Scenes.Set(wheelsManager, "Wheel_FR", wheels[1].transform);
            Scenes.Set(wheelsManager, "Wheel_RL", wheels[2].transform);
            Scenes.Set(wheelsManager, "Wheel_RR", wheels[3].transform);

            CarManager manager = car.AddComponent<CarManager>();
            manager.carName = name;
            manager.carPrice = price;
            // Falcon starts unlocked; Viper must be bought.
            Scenes.Set(manager, "alreadyUnlocked", owned);
            // Example: "Viper" gives "viper_unlocked".
            Scenes.Set(manager, "unlockAchievementName", name.ToLowerInvariant() + "_unlocked");

            CarLookManager look = car.AddComponent<CarLookManager>();
            // Each car gets its own CarDataStorage from Data, with the same paint as the body.
            Scenes.Set(look, "carDataObject", Data(name, paint));
            Scenes.Set(look, "wheelsParents", roots);
            Scenes.Set(look, "carMainMesh", body);
            Scenes.Set(look, "carMainMaterialIndexInMesh", 0);
            Scenes.Set(look, "carWindowMaterialIndexInMesh", 1);
            Scenes.Set(look, "disksMaterial", Paint("Disks", Grey));
            Scenes.Set(look, "outerDiskMaterial", Paint("OuterDisks", Grey));
            Scenes.Set(look, "breaksMaterial", Paint("Brakes", Color.red));
            Scenes.Set(look, "driverObject", Scenes.Child(car, "Driver"));
            Scenes.Set(look, "tireBurnutParticleObject", Scenes.Child(car, "TireSmoke"));
            // Body kits: kit 0 is the stock body (BodyKitChooseMenu's item 0, always owned).
            GameObject kits = Scenes.Child(car, "BodyKits");
            // Three body kits, with only Kit0 active at first.
            Transform[] bodyKits = new Transform[3];
            for (int kit = 0; kit < bodyKits.Length; kit++)
            {
                bodyKits[kit] = Scenes.Child(kits, "Kit" + kit).transform;
                bodyKits[kit].gameObject.SetActive(kit == 0);
            }
            Scenes.Set(look, "bodyKits", bodyKits);

            CarDynoManager dyno = car.AddComponent<CarDynoManager>();
            Scenes.Set(dyno, "carController", controller);
            Scenes.Set(dyno, "carManager", manager);
            Scenes.Set(dyno, "wheelBreaks", calipers);

            // Decal sides in DecalSides order: left, right, top, front, back.
            CarDecalManager decals = car.AddComponent<CarDecalManager>();
            Scenes.Set(decals, "decalsParentObject", Scenes.Child(car, "Decals").transform);
            GameObject bounds = Scenes.Child(car, "DecalBounds");
            string[] sides = { "Left", "Right", "Top", "Front", "Back" };
            // The x ±0.9 and z ±2.1 values are half the chassis box's 1.8 width and 4.2 length, so
            // the left, right, front and back bounds sit on its faces.
            Vector3[] sidePositions = { new Vector3(-0.9f, 0.6f, 0f), new Vector3(0.9f, 0.6f, 0f), new Vector3(0f, 1.2f, 0f), new Vector3(0f, 0.6f, 2.1f), new Vector3(0f, 0.6f, -2.1f) };
            for (int i = 0; i < sides.Length; i++)
            {
                Scenes.Child(bounds, sides[i]).transform.localPosition = sidePositions[i];
            }
            Scenes.Set(decals, "decalBoundingBoxParent", bounds.transform);
            VinylsScreen.CarParts(decals);

            DriftFactor drift = car.AddComponent<DriftFactor>();
            Scenes.Set(drift, "ComPoint", Scenes.Child(car, "ComPoint").transform);
            GameObject direction = Scenes.Child(car, "ComDirPoint");
            // ComDirPoint sits one unit ahead of ComPoint along local z.
            direction.transform.localPosition = new Vector3(0f, 0f, 1f);
            Scenes.Set(drift, "ComDirPoint", direction.transform);
            // Below 20 (speed units of DriftFactor) no drift is counted.
            Scenes.Set(drift, "minimumSpeedToCountDrift", 20f);
            Scenes.Set(drift, "ConstDriftFactor", 10f);
            Scenes.Set(car.AddComponent<CollisionHandler>(), "minimumCollisionForce", 5f);
            // A PhotonView and RCC_PhotonNetwork are added to every car prefab.
            car.AddComponent<Photon.Pun.PhotonView>();
            car.AddComponent<RCC_PhotonNetwork>();
            OnlineScreen.CarParts(car, controller, manager);
            return car;
        }

        static CarDataStorage Data(string name, Color paint)
        {
            // A runtime ScriptableObject, named for example "FalconData".
            CarDataStorage data = ScriptableObject.CreateInstance<CarDataStorage>();
            data.name = name + "Data";
            data.carMainColor = paint;
            data.wheelsColor = Grey;
            data.outerRimsColor = Grey;
            data.breaksColor = Color.red;
            // Body kits and rims are bought with gold (PlayerData), saved under these keys.
            data.bodyKitUnlockPrices = new[] { 20, 40 };
            data.rimsUnlockPrice = 30;
            // Example keys for Falcon: "Falcon_body_kit_" and "Falcon_rim_".
            data.BodyKitKey = name + "_body_kit_";
            data.RimKey = name + "_rim_";
            data.LastUnlockedBodyKitKey = name + "_body_kit";
            data.LastUnlockedRimKey = name + SavesManager.SavesDataKeys.RimsunlockedString;
            // Four upgrade levels, one for each Engine0 to Engine3 tile on the engine screen;
            // level 0 adds nothing and costs 0.
            data.enginePowerPercentageIncreaseValues = new[] { 0f, 10f, 20f, 30f };
            data.maxSpeedPercentageIncreaseValues = new[] { 0f, 5f, 10f, 15f };
            data.weightGainPercentageValues = new[] { 0, 2, 4, 6 };
            data.powerUpPrices = new[] { 0, 5000, 10000, 20000 };
            // Chassis sliders (CarCustomizationManager): the dyno's own keys, in physics units; springs and dampers on the slider scale.
            data.LastUnlockedDynoKeys = new[] { "_front_camber", "_Rear_camber", "_front_suspension_offset", "_Rear_suspension_offset", "_front_suspension_distance", "_Rear_suspension_distance" };
            // Stock values in the key order above: camber 0, offset 0.72 (the wheels' x distance),
            // suspension distance 0.3 (the wheels' height).
            float[] stock = { 0f, 0f, 0.72f, 0.72f, 0.3f, 0.3f };
            data.dynoParamterDataValues = new DynoParameterDataValue[stock.Length];
            for (int i = 0; i < stock.Length; i++)
            {
                // Each key gets the car name as a prefix, for example "Falcon_front_camber", so
                // each car keeps its own saves.
                data.LastUnlockedDynoKeys[i] = name + data.LastUnlockedDynoKeys[i];
                data.dynoParamterDataValues[i] = new DynoParameterDataValue { dynoParameterValues = new[] { stock[i] } };
            }
            // 0.4 and 0.2 fall inside the 0.1 to 1 range of the chassis spring and damper sliders.
            data.frontSuspensionSprings = data.rearSuspensionSprings = 0.4f;
            data.frontSuspensionDampers = data.rearSuspensionDampers = 0.2f;
            return data;
        }

        static Material Paint(string name, Color color)
        {
            // Each call makes a new Standard material with its colour in _Color, so materials are
            // never shared between parts.
            Material material = new Material(Shader.Find("Standard"));
            material.name = name;
            material.SetColor("_Color", color);
            return material;
        }

        static void Part(GameObject parent, string name, string tag)
        {
            GameObject part = Scenes.Child(parent, name);
            part.tag = tag;
            // The part's material takes the part's name, for example "Hub".
            part.AddComponent<MeshRenderer>().material = Paint(name, Grey);
        }
    }
}
