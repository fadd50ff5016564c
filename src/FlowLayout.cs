using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the child items that have a BoxCollider out in a row along x, in name order, side by side,
/// each as wide as its collider (scaled by the item's scale).
/// </summary>
public class FlowLayout : MonoBehaviour {
	public void Reposition() {
		var items = new List<BoxCollider>();
		for (var i = 0; i < transform.childCount; i++) {
			var item = transform.GetChild(i).GetComponent<BoxCollider>();
			if (item != null) {
				items.Add(item);
			}
		}
		items.Sort((item1, item2) => item1.name.CompareTo(item2.name));

		var x = 0f;
		for (var i = 0; i < items.Count; i++) {
			var width = items[i].size.x * items[i].transform.localScale.x;
			var position = items[i].transform.localPosition;
			items[i].transform.localPosition = new Vector3(x + width / 2, position.y, position.z);
			x += width;
		}
	}
}
