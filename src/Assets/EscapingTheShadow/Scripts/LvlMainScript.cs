/*
 * On Start, finds the player and runs its GGPhrases and ConsumeHp coroutines on it.
 */
using UnityEngine;

public class LvlMainScript : MonoBehaviour
{
	public bool Paused;

	void Start()
	{
		PlayerScript player = FindObjectOfType<PlayerScript>();
		player.StartCoroutine(player.GGPhrases());
		player.StartCoroutine(player.ConsumeHp());
	}
}
