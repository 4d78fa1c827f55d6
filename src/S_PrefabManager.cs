using UnityEngine;

/**
 * Returns the necessary prefab for a given part index and part type
 **/
public class S_PrefabManager : MonoBehaviour
{
    public static S_PrefabManager instance;

    //Main car prefab
    public GameObject carPrefab;

    //Array of prefabs for each one of the parts that compose the car
    public GameObject[] tirePrefabs;
    public GameObject[] suspensionPrefabs;
    public GameObject[] chasisPrefabs;
    public GameObject[] cockpitPrefabs;
    public GameObject[] enginePrefabs;
    public GameObject[] weaponsPrefabs;
    public GameObject[] jetpackPrefabs;
    public GameObject[] propsPrefabs;
    public GameObject[] flagsPrefabs;
    public GameObject[] stickersPrefabs;
    public GameObject[] fumesPrefabs;
    public Gradient[] fumesColors;

    //Array of flag textures
    public Texture2D[] flags;

    private void Awake()
    {
        //Keep as singleton
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /**
     * Retegurn the length of the array for the part type
     **/
    public int GetUpgradesLen(PartType type)
    {
        switch (type)
        {
            case PartType.Tires:
                return tirePrefabs.Length;
            case PartType.Suspension:
                return suspensionPrefabs.Length;
            case PartType.Chasis:
                return chasisPrefabs.Length;
            case PartType.Cockpit:
                return cockpitPrefabs.Length;
            case PartType.Engine:
                return enginePrefabs.Length;
            case PartType.PrimaryWeapons:
                return weaponsPrefabs.Length;
            // Primary and secondary weapons share one prefab array, so both report the same
            // length.
            case PartType.SecondaryWeapons:
                return weaponsPrefabs.Length;
            case PartType.Jetpack:
                return jetpackPrefabs.Length;
            case PartType.Props:
                return propsPrefabs.Length;
            // Flags count textures, not prefabs, because one flag prefab is retextured.
            case PartType.Flags:
                return flags.Length;
            // Combustion counts gradients, so fumesColors and fumesPrefabs must stay the same
            // length.
            case PartType.Combustion:
                return fumesColors.Length;
        }
        // Stickers and any unlisted type count as 0.
        return 0;
    }

    /**
     * Computes ratios and returns a random part
     * Returns index 0 = partType, index 1 = itemNumber
     **/
    public int[] GetRandomPart()
    {
        int[] indeces = new int[2];

        //Get total length of the list of parts
        int total = 0;
        for (int x = 0; x <= (int)PartType.Flags; x++)
        {
            if (x != (int)PartType.Stickers)
            {
                total += GetUpgradesLen((PartType)x);
            }
        }
        //Obtain random instance in total length
        int index = Random.Range(0, total);
        // Running offset of the types already passed; the result is the index minus this offset.
        int currentEvaluated = 0;
        //Compare against ratios
        for (int x = 0; x <= (int)PartType.Flags; x++)
        {
            if (x != (int)PartType.Stickers)
            {
                int len = GetUpgradesLen((PartType)x);
                //Select if lies withing current ratio
                if (index < currentEvaluated + len)
                {
                    //store and break
                    indeces[0] = x;
                    indeces[1] = index - currentEvaluated;
                    break;
                }
                //Otherwise keep going
                currentEvaluated += len;
            }
        }
        // If every list is empty, total is 0, Range returns 0 and the result is [0,0].
        return indeces;
    }

    /**
     * Given a PartType and an index, return chosen part prefab
     **/
    public GameObject GetPart(PartType type, int index)
    {
        switch (type)
        {
            case PartType.Tires:
                return tirePrefabs[index];
            case PartType.Suspension:
                return suspensionPrefabs[index];
            case PartType.Chasis:
                return chasisPrefabs[index];
            case PartType.Cockpit:
                return cockpitPrefabs[index];
            case PartType.Engine:
                return enginePrefabs[index];
            case PartType.PrimaryWeapons:
                return weaponsPrefabs[index];
            case PartType.SecondaryWeapons:
                return weaponsPrefabs[index];
            case PartType.Jetpack:
                return jetpackPrefabs[index];
            case PartType.Props:
                return propsPrefabs[index];
            case PartType.Flags:
                // This changes the shared material, so every flag instance shows the last
                // requested texture.
                Material mat = flagsPrefabs[0].GetComponent<S_ItemStats>().mr.sharedMaterial;
                mat.mainTexture = flags[index];
                return flagsPrefabs[0];
            case PartType.Combustion:
                return fumesPrefabs[index];
        }
        return null;
    }
}
