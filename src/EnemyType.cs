/// <summary>
/// The five kinds of enemy, from Mine to Bomber.
/// </summary>
public enum EnemyType { Mine, Turret, Drone, Fighter, Bomber }
