// Stand-in for NGUI (the UI asset of the Unity asset store): only the panel, sprite and alpha members that the
// game sets. Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// A plain field here; in NGUI, setting a panel's alpha also fades its widgets.
	/// </summary>
	public float alpha = 1;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get => color.a; set => color.a = value; }
}

public class AnimatedAlpha : MonoBehaviour
{
	[Range(0f, 1f)] public float alpha = 1;
}
