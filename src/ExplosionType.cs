/// <summary>
/// Size of an explosion; the value picks the block of ten pooled effects.
/// </summary>
public enum ExplosionType { Tiny, Small, Medium, Large, Nuclear }
