/// <summary>
/// Idle is the default, so a new pet can be aimed at once. OnPlattform shares its value with Idle:
/// a pet parked on the platform is aimed and thrown again.
/// </summary>
public enum CatState
{
    Idle,
    Flying,
    OnTower,
    Killed,
    OnPlattform = Idle
}
