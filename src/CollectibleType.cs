/// <summary>
/// Kind of pickup; the value indexes the collectible's models and sets its points and healing.
/// </summary>
public enum CollectibleType { BonusSmall, BonusMedium, BonusLarge, HealthPack }
