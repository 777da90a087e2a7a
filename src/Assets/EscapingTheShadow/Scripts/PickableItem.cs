/*
 * A tap within the player's UseRange calls the subclass's Pick, then deactivates the item; a tap
 * from farther away does nothing.
 */
using UnityEngine;

public abstract class PickableItem : MonoBehaviour
{
	public void OnMouseUpAsButton()
	{
		PlayerScript player = FindObjectOfType<PlayerScript>();
		if ((player.CachedTransform.position - transform.position).magnitude > player.UseRange)
			return;

		Pick(player);
		gameObject.SetActive(false);
	}

	protected abstract void Pick(PlayerScript player);
}
