/*
 * Holds an Image together with its owning Pool and its index there, both set by that pool's Awake
 * so it can show or hide this cache.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI.Pool
{
	/////////////////////////////////////////////////////////////////////////////
	// ImageCache: a pooled image owned by an Ext.Unity3D.Pool
	/////////////////////////////////////////////////////////////////////////////
	public class ImageCache : MonoBehaviour
	{
		[SerializeField] Image image;

		public Image Image
		{
			get { return image; }
		}

		public Ext.Unity3D.Pool Pool { get; set; }

		public int Index { get; set; }
	}
}
