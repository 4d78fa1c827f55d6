/// <summary>
/// Two states a player can be in: the default one and dead.
/// </summary>
public enum PlayerState { Default, Dead }
