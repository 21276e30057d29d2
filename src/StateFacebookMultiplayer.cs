/// <summary>
/// A menu state that adds nothing to MainMenuState, so all its behaviour comes from the base class.
/// </summary>
[System.Serializable]
public class StateFacebookMultiplayer : MainMenuState
{
}
