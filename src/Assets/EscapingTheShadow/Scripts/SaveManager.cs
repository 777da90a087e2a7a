/*
 * AddItem stores 1 under the item's name and skips null; Rated reads the pref Rated.
 */
using UnityEngine;

public static class SaveManager
{
	public static bool Rated
	{
		get { return PlayerPrefs.GetInt("Rated") == 1; }
	}

	public static void AddItem(CollectItemScript item)
	{
		if (!item)
			return;
		PlayerPrefs.SetInt(item.name, 1);
	}
}
