// Stand-in for the Unity engine's UI (UnityEngine.UI, .Events, .EventSystems); the real engine can't
// run here. Nothing is drawn: the host prints what each graphic shows.
using System;
using System.Collections;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action calls;
		public void AddListener (Action call) { calls += call; }
		public void Invoke () { if (calls != null) calls (); }
	}

	public class UnityEvent<T>
	{
		Action<T> calls;
		public void AddListener (Action<T> call) { calls += call; }
		public void Invoke (T arg) { if (calls != null) calls (arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		float alpha = 1;
		public void SetAlpha (float value) { alpha = value; }
		public float GetAlpha () { return alpha; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer> (); } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		internal override void Added ()
		{
			if (canvasRenderer == null) gameObject.AddComponent<CanvasRenderer> ();
		}

		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale)
		{
			// Each call starts another fade without stopping a running one, so two fades overlap,
			// unlike Unity, where a new cross fade replaces the last; ignoreTimeScale is unused.
			StartCoroutine (Fade (canvasRenderer.GetAlpha (), alpha, duration));
		}

		IEnumerator Fade (float from, float to, float duration)
		{
			for (float t = 0; t < duration; t += Time.deltaTime) {
				canvasRenderer.SetAlpha (Mathf.Lerp (from, to, t / duration));
				yield return null;
			}
			canvasRenderer.SetAlpha (to);
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		public void SetNativeSize ()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2 (sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Slider : UIBehaviour
	{
		public float value;
	}

	public class Button : UIBehaviour
	{
		public UnityEvent onClick = new UnityEvent ();
	}

	public class InputField : UIBehaviour
	{
		public string text;
		public UnityEvent<string> onEndEdit = new UnityEvent<string> ();
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2> ();
		float position;

		/// <summary>Setting a new position reports the change, as a scroll does.</summary>
		public float horizontalNormalizedPosition {
			get { return position; }
			set {
				if (position == value) return;
				position = value;
				onValueChanged.Invoke (new Vector2 (value, 0));
			}
		}
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public int constraintCount;
	}
}
