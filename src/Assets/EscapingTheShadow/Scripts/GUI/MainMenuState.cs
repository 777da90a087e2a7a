/// <summary>
/// Menu screens; Level.Over treats WinScreen and LoseScreen as the end.
/// </summary>
public enum MainMenuState
{
	None,
	WinComics,
	WinScreen,
	LoseScreen
}
