/// <summary>
/// One of four directions; as an enum, Right is 0, Left 1, Up 2 and Down 3.
/// </summary>
public enum Directions
{
    Right,
    Left,
    Up,
    Down
}
