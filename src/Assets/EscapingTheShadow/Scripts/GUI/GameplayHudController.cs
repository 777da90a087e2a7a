/*
 * Holds only the portrait Animation that the level assigns.
 */
using UnityEngine;

public class GameplayHudController : MonoBehaviour
{
	public Animation MayaPortrait;
}
