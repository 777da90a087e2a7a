/*
 * Pulses the attached UISprite's color between its starting color and tint along a sine wave, one
 * full cycle every 2π/frequency seconds.
 */
using UnityEngine;

public class TintAnimation : MonoBehaviour {	
	public Color tint;
	private UISprite sprite;
	private Color default_color;
	public float frequency = 1.0f;
	
	void Start () 
	{
		sprite = GetComponent<UISprite>();
		default_color = sprite.color;
	}
	
	void Update () 
	{
		sprite.color = Color.Lerp(default_color, tint, (Mathf.Sin(Time.time * frequency) + 1.0f) / 2.0f);
	}
}
