/*
 * Sets Instance in Awake, then keeps the item and cause of death last given to SetParams.
 */
using UnityEngine;

public class LoseScreenController : MonoBehaviour
{
	public static LoseScreenController Instance;

	[HideInInspector] public CollectItemScript Item;
	[HideInInspector] public CauseOfDeath Cause;

	void Awake()
	{
		Instance = this;
	}

	public void SetParams(CollectItemScript item, CauseOfDeath cause)
	{
		Item = item;
		Cause = cause;
	}
}
