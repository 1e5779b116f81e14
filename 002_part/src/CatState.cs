/// <summary>
/// Idle is the default, so a new pet can be aimed at once.
/// </summary>
public enum CatState
{
    Idle,
    Flying,
    OnTower,
    OnPlattform,
    Killed
}
