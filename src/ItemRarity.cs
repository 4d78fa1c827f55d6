/// <summary>
/// Rarity of a part; the value indexes the rarity colours and glow materials.
/// </summary>
public enum ItemRarity { Common, Rare, Epic, Legendary }
