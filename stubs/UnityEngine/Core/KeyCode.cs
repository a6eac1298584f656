// Stands in for the Unity engine: KeyCode.
namespace UnityEngine
{
	public enum KeyCode
	{
		Return, Escape, Space, Comma, Period, LeftBracket, RightBracket,
		Alpha1, Alpha2,
		A, D, F, O, P, Q, R, S, W, X,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
		Mouse0
	}
}
