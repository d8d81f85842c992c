// Stand-in for the infinity scroll view package: a list that makes one row per index from its row
// prefab (set by the scene content), side by side, and has each row reload itself for its index. Nothing scrolls.
using System.Collections.Generic;
using UnityEngine;

namespace OneP.InfinityScrollView
{
	public class InfinityScrollView : MonoBehaviour
	{
		/// <summary>The row template; its object carries an InfinityBaseItem.</summary>
		public GameObject prefab;
		public int itemGenerate;
		/// <summary>The distance from one row to the next along x (0: every row at the list's place).</summary>
		public float rowWidth;
		readonly List<GameObject> items = new List<GameObject>();

		public void ResetList()
		{
			foreach (GameObject item in items) Destroy(item);
			items.Clear();
		}

		public void Setup(int count)
		{
			while (items.Count > count)
			{
				Destroy(items[items.Count - 1]);
				items.RemoveAt(items.Count - 1);
			}
			while (items.Count < count && prefab != null)
			{
				GameObject row = (GameObject)Instantiate(prefab, transform);
				row.transform.localPosition = new Vector3(items.Count * rowWidth, 0, 0);
				items.Add(row);
			}
		}

		public void InternalReload()
		{
			for (int i = 0; i < items.Count; i++)
			{
				InfinityBaseItem row = items[i].GetComponent<InfinityBaseItem>();
				if (row != null) row.Reload(this, i);
			}
		}

		public List<GameObject> GetItemList() { return items; }
	}

	public class InfinityBaseItem : MonoBehaviour
	{
		public virtual void Reload(InfinityScrollView infinity, int index) { }
	}
}
