// Stand-in for the Auto/Ease coroutine tween helpers.
using System;
using System.Collections;
using UnityEngine;

public static class Auto
{
	/// <summary>Moves the transform from `from` back to where it stands.</summary>
	public static IEnumerator MoveFrom (Transform transform, Vector3 from, float duration, Func<float, float> ease)
	{
		Vector3 to = transform.localPosition;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			transform.localPosition = from + (to - from) * ease (t / duration);
			yield return null;
		}
		transform.localPosition = to;
	}
}

public static class Ease
{
	public static float CubeOut (float t)
	{
		t -= 1;
		return t * t * t + 1;
	}
}
