/// <summary>
/// Each pick adds a key; reaching exactly MaxKeys calls player.Win.
/// </summary>
public class KeyScript : PickableItem
{
	protected override void Pick(PlayerScript player)
	{
		player.Keys++;
		if (player.Keys == player.MaxKeys)
			player.Win();
	}
}
