/// <summary>
/// Values shared by scripts of different scenes.
/// </summary>
public class GlobalVariables {

	public static bool bPauseGame;
}
