/// <summary>
/// Where the menu scene is in its flow.
/// </summary>
public enum TitleFlow { FirstLaunch, ReturningFromLevel, InMainMenu, InLevelSelection, LevelStarting, InGarage }
