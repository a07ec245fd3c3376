/// <summary>
/// Sound setting saved as "Sound" by the menu: 1 on.
/// </summary>
public enum Sound {
	On = 1
}
