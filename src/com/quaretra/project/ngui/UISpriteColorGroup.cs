/*
 * Collects the UISpriteColor components on this object and its children, inactive ones included,
 * initialises each one not yet initialised, then sets IsInited.
 */
using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Initialises together the UISpriteColors of its children. </summary>
	public class UISpriteColorGroup : MonoBehaviour
	{
		private UISpriteColor[] members;
		
		public bool IsInited{ get; private set; }
		
		public void Init()
		{
			this.members = this.GetComponentsInChildren<UISpriteColor>(true);
			for(int i = 0; this.members.Length != i; ++i)
			{ if(!this.members[i].IsInited){ this.members[i].Init(); } }
			this.IsInited = true;
		}
	}
}
