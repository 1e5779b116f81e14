/// <summary>
/// None is the default, so the first ChangeGameState(Init) differs from the committed state and
/// runs.
/// </summary>
public enum GameState
{
    None,
    Init,
    Menu,
    Play,
    Rewarded,
    Interstitial,
    Over,
    Result
}
