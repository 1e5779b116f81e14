/// <summary>
/// ToStart shares its value with Normal: a ball waiting to be thrown is set Normal and read as
/// ToStart.
/// </summary>
public enum BallState
{
    Normal = 0,
    Flying,
    BaseTower,
    Tower,
    Destroy,
    ToStart = Normal
}
