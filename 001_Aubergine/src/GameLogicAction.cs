/// <summary>
/// What a game-logic action handler receives.
/// </summary>
public class GameLogicAction {
}
