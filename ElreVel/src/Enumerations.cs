/*
 * Enumerations for the available colours and for up/down direction; MoveDirection gives Up the
 * value -1 and Down the value 1.
 */
namespace ElreVel
{
    public enum AvailColors
    {
        Black,
        Cyan,
        Magenta,
        Yellow,
        Red,
        Green,
        Purple,
        Transparent,
    }
    public enum Direction { Up, Down }
    public enum MoveDirection { Up = -1, Down = 1 }
}
