/*
 * Fetches a JSON config when the object starts and sets the static run_unity_first flag from its
 * ad_service.service field. A request that reports an error or runs past ten seconds is logged and
 * tried again five seconds later, and this repeats until a load succeeds.
 */
using UnityEngine;
using System.Collections;

public class VideoPriority : MonoBehaviour {	
	const float MAX_LOADING_TIME = 10.0f;
	const float repeat_time = 5.0f;
	public string json_url = "https://www.adconfig.example/crosspromo/ad_service.json";
	public static bool run_unity_first = true;

	const string UNITY = "UNITY";
	const string ADCOLONY = "ADCOLONY";

	void Start ()
	{
		StartCoroutine (LoadContent (json_url));
	}

	IEnumerator LoadContent(string url)
	{
		WWW www = new WWW (url);
		float loading_time = 0.0f;

		while (!www.isDone) {
			loading_time = loading_time + Time.deltaTime;
			
			if(loading_time >= MAX_LOADING_TIME)
				break;

			yield return null;
		}
		
		if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Json Load failed with " + www.error);

			StartCoroutine(RepeatLoad(repeat_time));

			yield break;	
		}

		ParseJson (www.text);
	}

	void ParseJson(string json)
	{
		JSONObject contents = new JSONObject (json);

		// Any service value other than ADCOLONY leaves Unity first.
		run_unity_first =  (contents ["ad_service"] ["service"].str != ADCOLONY);
	}

	IEnumerator RepeatLoad(float time)
	{
		yield return new WaitForSeconds (time);
		StartCoroutine (LoadContent (json_url));
	}
}
