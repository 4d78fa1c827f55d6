/// <summary>
/// Kinds of car part. Values 0-11 are the slots of PlayerData's equippedItems and upgrades.
/// </summary>
public enum PartType { Tires, Suspension, Chasis, Cockpit, Engine, PrimaryWeapons, Jetpack, SecondaryWeapons, Props, Combustion, Flags, Stickers }
