/// <summary>
/// Four directions; an unset Direction value defaults to Forward, the first member.
/// </summary>
public enum Direction
{
	Forward,
	Backward,
	Left,
	Right
}
