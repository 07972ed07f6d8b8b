/// <summary>
/// Two music event kinds, MainMenu and Game; MainMenu is the default value.
/// </summary>
public enum MusicEventType {
	MainMenu,
	Game
}
