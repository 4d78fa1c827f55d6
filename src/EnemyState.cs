/// <summary>
/// Behaviour state of an enemy; Docile is its idle state.
/// </summary>
public enum EnemyState { Docile, Alert, Chasing, Retreating, Dead }
