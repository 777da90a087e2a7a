/// <summary>
/// A pickable that sets the player's Hp back to 100.
/// </summary>
public class HealScript : PickableItem
{
	protected override void Pick(PlayerScript player)
	{
		player.Hp = 100;
	}
}
