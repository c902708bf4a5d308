namespace Prism.UI;

/// <summary>
/// A keyboard key, numbered as the hosts' source key codes (Prism.Desktop's KeyMap): digits 1-10,
/// letters 11-36, the keypad 37-52, punctuation 53-63, editing and navigation keys 64-91 and the
/// function keys 92-103. None (0) is no key.
/// </summary>
public enum UiKey : ushort
{
	None = 0,
	D0 = 1, D1, D2, D3, D4, D5, D6, D7, D8, D9,
	A = 11, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	NumPad0 = 37, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
	NumPadDivide = 47, NumPadMultiply, NumPadSubtract, NumPadAdd, NumPadEnter, NumPadDecimal,
	LeftBracket = 53, RightBracket, Semicolon, Quote, Backquote, Comma, Period, Slash, Backslash, Minus, Equals,
	Enter = 64, Space, Backspace, Tab, CapsLock, NumLock, Escape, ScrollLock, Insert, Delete,
	Home = 74, End, PageUp, PageDown, Pause,
	LeftShift = 79, RightShift, LeftAlt, RightAlt, LeftControl, RightControl, LeftSuper, RightSuper, Menu,
	Up = 88, Left, Down, Right,
	F1 = 92, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
}
