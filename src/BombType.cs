/// <summary>
/// Look of a launched rocket or bomb.
/// </summary>
public enum BombType { Red, RedRocket, GreenRocket, Oval }
