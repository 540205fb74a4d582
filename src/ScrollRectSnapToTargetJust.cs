using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits beside a ScrollRect whose content's active children are its pages. When a scroll settles
/// between pages it snaps to the nearest one, and a change of page is reported through
/// onIndexChange.
/// </summary>
public class ScrollRectSnapToTargetJust : MonoBehaviour
{
	public System.Action<int> onIndexChange;

	private int index;
	private float lastPosition = -1;

	private void LateUpdate ()
	{
		ScrollRect scrollRect = GetComponent<ScrollRect> ();
		int pages = PageCount ();
		float position = scrollRect.horizontalNormalizedPosition;
		if (position != lastPosition || pages < 2) {
			// Still moving.
			lastPosition = position;
			return;
		}
		int nearest = Mathf.RoundToInt (position * (pages - 1));
		if (nearest != index) {
			JumpToIndex (nearest);
			if (onIndexChange != null) {
				onIndexChange (index);
			}
		} else if (position != (float)nearest / (pages - 1)) {
			JumpToIndex (nearest);
		}
	}

	public void JumpToIndex (int newIndex)
	{
		index = newIndex;
		int pages = PageCount ();
		lastPosition = pages < 2 ? 0 : (float)newIndex / (pages - 1);
		GetComponent<ScrollRect> ().horizontalNormalizedPosition = lastPosition;
	}

	/// <summary>
	/// Forgets the page so the next open starts afresh.
	/// </summary>
	public void Clear ()
	{
		index = 0;
		lastPosition = -1;
	}

	private int PageCount ()
	{
		int pages = 0;
		foreach (Transform page in GetComponent<ScrollRect> ().content) {
			if (page.gameObject.activeSelf) {
				pages++;
			}
		}
		return pages;
	}
}
