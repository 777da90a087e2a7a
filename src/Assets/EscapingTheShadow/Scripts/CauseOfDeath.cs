/// <summary>
/// Why the player died: LoseScreenController.SetParams records one of these.
/// </summary>
public enum CauseOfDeath
{
	Slender,
	Insane
}
