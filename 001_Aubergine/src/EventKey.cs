/// <summary>
/// Names the event that an EventKeyHandler hooks up.
/// </summary>
public struct EventKey {
}
