/// <summary>
/// A pickable that, once picked, becomes the player's GetCollectItem.
/// </summary>
public class CollectItemScript : PickableItem
{
	protected override void Pick(PlayerScript player)
	{
		player.GetCollectItem = this;
	}
}
