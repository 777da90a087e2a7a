/*
 * Sets Instance and reads the system language once, in Awake.
 */
using UnityEngine;

public class TranslationManager : MonoBehaviour
{
	public static TranslationManager Instance;

	[HideInInspector] public SystemLanguage language;

	void Awake()
	{
		Instance = this;
		language = Application.systemLanguage;
	}
}
