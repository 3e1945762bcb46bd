/// <summary>
/// Click callback contract for menu items, plus parameterless confirmation and button action
/// delegates.
/// </summary>
public interface MainMenuClick
{
void OnClick();
}

public delegate void ActionConfirmation();
public delegate void ButtonAction();
