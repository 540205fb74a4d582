// Stand-in for the iTween tweening library: moves an object over time, one tween an object. The
// game only moves in local space ("islocal" true), so that is the space it moves in.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutQuad }

	IEnumerator running;

	public static Hashtable Hash (params object[] args)
	{
		var hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2) hash [args [i]] = args [i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Stop (target);
		iTween tween = target.GetComponent<iTween> () ?? target.AddComponent<iTween> ();
		tween.running = tween.Move ((Vector3)args ["position"], (float)args ["time"]);
		tween.StartCoroutine (tween.running);
	}

	public static void Stop (GameObject target)
	{
		iTween tween = target.GetComponent<iTween> ();
		if (tween != null && tween.running != null) tween.StopCoroutine (tween.running);
	}

	IEnumerator Move (Vector3 to, float time)
	{
		Vector3 from = transform.localPosition;
		for (float t = 0; t < time; t += Time.deltaTime) {
			float u = t / time;
			// easeInOutQuad
			u = u < .5f ? 2 * u * u : 1 - 2 * (1 - u) * (1 - u);
			transform.localPosition = from + (to - from) * u;
			yield return null;
		}
		transform.localPosition = to;
	}
}
