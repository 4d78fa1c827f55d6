using UnityEngine;

/**
 * This class stores car upgrade information
 **/
public class S_ItemStats : MonoBehaviour
{
    public CarHandling stats;
    [TextArea]
    public string itemName;
    public ItemRarity rarity;
    public MeshRenderer mr;
    [TextArea]
    public string longDescription;

    public float total;

    /**
     * Validate data in editor
     **/
    private void OnValidate()
    {
        //Used to check how well rounded an item is
        total = stats.handling + stats.hitPoints + stats.jetpackCharge + stats.jetpackCooldown + stats.topSpeed + stats.torque;
    }
}
