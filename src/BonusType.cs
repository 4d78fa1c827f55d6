/// <summary>
/// Kinds of bonus, from air time and flips to multi-kills.
/// </summary>
public enum BonusType { AirTime, BackFlip, FrontFlip, DoubleKill, TrippleKill, MultiKill }
