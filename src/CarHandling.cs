using System;

/// <summary>
/// Stats of a car or of one of its parts. A car's stats are the sum of its parts', which is why
/// this is a struct: fields start at 0 and are added to.
/// </summary>
[Serializable]
public struct CarHandling
{
    public float mass;
    public float torque;
    public float topSpeed;
    public float handling;
    public float jetpackCharge;
    public float jetpackCooldown;
    public float hitPoints;
}
