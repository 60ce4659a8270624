using UnityEngine;
using Ext.Unity3D.UI.Pool;

namespace Ext.Unity3D
{
	/////////////////////////////////////////////////////////////////////////////
	// Pool: a fixed set of image caches shown and hidden by index
	/////////////////////////////////////////////////////////////////////////////
	public class Pool : MonoBehaviour
	{
		[SerializeField] ImageCache[] caches;

		protected virtual void Awake()
		{
			for (int i = 0; i < caches.Length; ++i)
			{
				caches[i].Pool = this;
				caches[i].Index = i;
				caches[i].gameObject.SetActive(false);
			}
		}

		public int Count
		{
			get { return caches.Length; }
		}

		// number of hidden caches
		public int RemainCount
		{
			get
			{
				int count = 0;
				foreach (var cache in caches)
				{
					if (!cache.gameObject.activeSelf)
						++count;
				}
				return count;
			}
		}

		// index of the first hidden cache, -1 when all are shown
		public int NextIndex
		{
			get
			{
				for (int i = 0; i < caches.Length; ++i)
				{
					if (!caches[i].gameObject.activeSelf)
						return i;
				}
				return -1;
			}
		}

		public ImageCache ShowCache(int index)
		{
			caches[index].gameObject.SetActive(true);
			return caches[index];
		}

		public void HideCache(int index)
		{
			caches[index].gameObject.SetActive(false);
		}

		public void HideAll()
		{
			foreach (var cache in caches)
				cache.gameObject.SetActive(false);
		}
	}
}
