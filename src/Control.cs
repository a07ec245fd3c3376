/// <summary>
/// Steering setting saved as "Control" by the menu: 1 arrows, 2 tilt.
/// </summary>
public enum Control {
	Arrow = 1,
	Tilt = 2
}
