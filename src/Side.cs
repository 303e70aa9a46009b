/// <summary>
/// Three lateral positions: Left is 0, Middle 1 and Right 2 as enum values.
/// </summary>
public enum Side
{
	Left,
	Middle,
	Right
}
