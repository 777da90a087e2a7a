/*
 * Sets Instance in Awake and keeps the item last given to SetItem.
 */
using UnityEngine;

public class WinScreenController : MonoBehaviour
{
	public static WinScreenController Instance;

	[HideInInspector] public CollectItemScript Item;

	void Awake()
	{
		Instance = this;
	}

	public void SetItem(CollectItemScript item)
	{
		Item = item;
	}
}
