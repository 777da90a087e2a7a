/*
 * Counts KeyScript components on active GameObjects, so picked keys drop out.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	public int KeyCount
	{
		get { return FindObjectsOfType<KeyScript>().Length; }
	}
}
