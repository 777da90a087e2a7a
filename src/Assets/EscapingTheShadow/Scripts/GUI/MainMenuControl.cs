/*
 * Sets Instance in Awake and holds the current menu State.
 */
using UnityEngine;

public class MainMenuControl : MonoBehaviour
{
	public static MainMenuControl Instance;

	[HideInInspector] public MainMenuState State;
	public GameObject RateGo;

	void Awake()
	{
		Instance = this;
	}
}
