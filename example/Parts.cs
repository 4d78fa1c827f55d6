// The host's part: the S_PrefabManager's content (part prefabs with their stats, flag textures, fumes), as assets.
using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the host's part, flag and fume prefabs, plus the car prefab, and hands them to the
    /// prefab manager. Build is the entry point. The tables below are indexed by list number 0 to
    /// 7, in the order of Names.
    /// </summary>
    public static class Parts
    {
        // Names by prefab list: tires, suspensions, chasis, cockpits, engines, weapons, jetpacks, props.
        public static readonly string[][] Names =
        {
            new[] { "Street Tires", "Dune Grippers", "Spiked Treads", "Hover Rims", "Gravity Wheels" },
            new[] { "Coil Springs", "Twin Shocks", "Magnetic Struts", "Antigrav Lifters" },
            new[] { "Scout Frame", "Patrol Frame", "Armored Hull", "Titan Hull", "Phantom Frame" },
            new[] { "Open Seat", "Glass Dome", "Armored Cabin", "Command Pod" },
            new[] { "Ion Engine", "Twin Turbo", "Fusion Core", "Plasma Drive", "Antimatter Core" },
            new[] { "Machine Gun", "Laser", "Rocket Launcher", "Homing Launcher", "Rolling Bomb", "Auto Turret", "Scanner" },
            new[] { "Puff Jets", "Twin Boosters", "Ion Thrusters", "Rocket Pack" },
            new[] { "Power Cell", "Radar", "Shield Generator" },
        };

        // Stats of part 0 of each list (mass, torque, topSpeed, handling, jetpackCharge, jetpackCooldown, hitPoints); each next part is 30% better.
        static readonly float[][] BaseStats =
        {
            new[] { 8f, 1f, 6f, 1f, 0f, 0f, 5f }, new[] { 6f, 0f, 0f, 1.5f, 0f, 0f, 5f },
            new[] { 50f, 0f, 4f, 0f, 0f, 0f, 60f }, new[] { 10f, 0f, 0f, 0.5f, 0f, 0f, 30f },
            new[] { 15f, 5f, 30f, 0f, 0f, 0f, 0f }, new[] { 4f, 0f, 0f, 0f, 0f, 0f, 0f },
            new[] { 5f, 0f, 0f, 0f, 1f, 2f, 0f }, new[] { 1f, 0f, 0f, 0f, 0f, 0f, 0f },
        };

        /// <summary>
        /// Read by Part only for list 7, by prop index, so it needs at least as many entries as
        /// Names[7] has.
        /// </summary>
        public static readonly string[] PropDescriptions =
        {
            "Power Cell: +15% top speed and torque, +0.1 jetpack charge.",
            "Radar: shows arrows toward enemies off the screen.",
            "Shield Generator: a shield that takes a hit, then recharges.",
        };

        /// <summary>
        /// Indexed by part index modulo its length, so index 4 gives rarity value 3, and an eighth
        /// part (index 7) would wrap back to 0.
        /// </summary>
        static readonly int[] Rarities = { 0, 0, 1, 2, 3, 2, 1 };
        /// <summary>
        /// Build loops Flags times over this array, so it must hold at least Flags names.
        /// </summary>
        public static readonly string[] FlagNames = { "Earth", "Moon", "Mars", "Patrol", "Comet", "Nebula", "Star", "Void" };
        /// <summary>
        /// Build loops Fumes times over this array and over FumeKeys, so both need at least Fumes
        /// entries.
        /// </summary>
        public static readonly string[] FumeNames = { "Gray Smoke", "Blue Flame", "Toxic Green", "Solar Red", "Rainbow" };
        // Fume gradients: colour keys (0xRRGGBB) spread evenly from start to end.
        static readonly int[][] FumeKeys =
        {
            new[] { 0xFFFFFF, 0x808080 }, new[] { 0x00FFFF, 0x0000FF }, new[] { 0xFFFF00, 0x00FF00, 0x000000 },
            new[] { 0xFFFF00, 0xFF0000, 0x808080 }, new[] { 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF },
        };

        public static Color Rgb(int hex)
        {
            // Takes each byte as one channel in 0 to 1. For example, 0x00FFFF gives r 0, g 1, b 1.
            // The three-argument Color leaves alpha at 1.
            return new Color((hex >> 16 & 255) / 255f, (hex >> 8 & 255) / 255f, (hex & 255) / 255f);
        }

        /// <summary>
        /// These counts should match the rows of Names. List sizes its arrays from Names, not from
        /// these constants.
        /// </summary>
        public const int Tires = 5, Suspensions = 4, Chasis = 5, Cockpits = 4, Engines = 5, Weapons = 7, Jetpacks = 4, Props = 3;
        public const int Flags = 8, Fumes = 5;

        // A part: its stats from list's table (list -1: the flag, -2: fumes, with the exhaust ParticleSystem at child 0/child 0).
        static S_ItemStats Part(string name, int list, int i, Transform holder)
        {
            // The object's name drops the spaces, so "Street Tires" becomes "StreetTires", while
            // itemName keeps the spaced name.
            S_ItemStats s = B.Add<S_ItemStats>(name.Replace(" ", ""), holder);
            s.itemName = name;
            s.rarity = (ItemRarity)Rarities[i % Rarities.Length];
            // For fumes, the Exhaust node is made before the mesh renderer, so it comes first
            // among the children, with the Smoke particles under it.
            if (list == -2) B.Particles("Smoke", B.Node("Exhaust", s.transform).transform);
            s.mr = B.Renderer("Mesh", s.transform);
            // The flag (-1) and fumes (-2) skip this, so their stats stay all zero.
            if (list >= 0)
            {
                float[] b = BaseStats[list];
                // Each index step adds 30% of the base. For example, engine 2 gets up = 1.6, so
                // torque 5×1.6 = 8 and top speed 30×1.6 = 48. Mass is not scaled, and cooldown is
                // divided: jetpack 3 gets 2/1.9 ≈ 1.05.
                float up = 1f + 0.3f * i;
                s.stats = new CarHandling { mass = b[0], torque = b[1] * up, topSpeed = b[2] * up, handling = b[3] * up, jetpackCharge = b[4] * up, jetpackCooldown = b[5] / up, hitPoints = b[6] * up };
            }
            if (list == 7) s.longDescription = PropDescriptions[i];
            return s;
        }

        static GameObject[] List(int list)
        {
            GameObject[] a = new GameObject[Names[list].Length];
            // Each part is built with no holder and then turned into a prefab.
            for (int i = 0; i < a.Length; i++) a[i] = B.Prefab(Part(Names[list][i], list, i, null).gameObject);
            return a;
        }

        // Sets up the prefab manager of scene 0 with every part, flag and fume, and the car prefab.
        public static S_PrefabManager Build()
        {
            S_PrefabManager pm = B.Add<S_PrefabManager>("PrefabManager");
            // The list numbers here must follow the row order of Names and BaseStats.
            pm.tirePrefabs = List(0);
            pm.suspensionPrefabs = List(1);
            pm.chasisPrefabs = List(2);
            pm.cockpitPrefabs = List(3);
            pm.enginePrefabs = List(4);
            pm.weaponsPrefabs = List(5);
            pm.jetpackPrefabs = List(6);
            pm.propsPrefabs = List(7);
            pm.stickersPrefabs = new GameObject[0];
            // Index 1 gives rarity Rarities[1] = 0. This single flag prefab serves all the flag
            // textures below.
            S_ItemStats flag = Part("Flag", -1, 1, null);
            pm.flagsPrefabs = new[] { B.Prefab(flag.gameObject) };
            pm.flags = new Texture2D[Flags];
            for (int i = 0; i < Flags; i++) pm.flags[i] = B.BlankTexture(FlagNames[i]);
            pm.fumesPrefabs = new GameObject[Fumes];
            pm.fumesColors = new Gradient[Fumes];
            for (int i = 0; i < Fumes; i++)
            {
                S_ItemStats f = Part(FumeNames[i], -2, i, null);
                pm.fumesPrefabs[i] = B.Prefab(f.gameObject);
                int[] c = FumeKeys[i];
                GradientColorKey[] keys = new GradientColorKey[c.Length];
                // Keys are spread evenly by k/(n−1): three colours sit at 0, 0.5 and 1. Every
                // FumeKeys row has at least two colours, so the divisor is never zero.
                for (int k = 0; k < c.Length; k++) keys[k] = new GradientColorKey(Rgb(c[k]), k / (c.Length - 1f));
                pm.fumesColors[i] = new Gradient();
                // Alpha runs from opaque at the start to transparent at the end.
                pm.fumesColors[i].SetKeys(keys, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
            }
            // The car is built last, after every part list is in place.
            pm.carPrefab = B.Prefab(Car.Build(null, Vector3.zero).gameObject);
            return pm;
        }
    }
}
