/*
 * Merges the entries that each member UIBatchSprite rendered this frame into one list sorted by
 * RenderingOrder, lowest first. The caller passes this list to each member's EndUpdate, and every
 * batch keeps its own entries in that shared order.
 */
using System.Collections.Generic;

using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Puts the entries its batches rendered this frame in one rendering order (lowest first), across the batches. </summary>
	public class UIBatchSpriteSorter : MonoBehaviour
	{
		public UIBatchSprite[] Members = new UIBatchSprite[0];
		
		private readonly List<UIBatchSprite.IBatchSpritable> rendered = new List<UIBatchSprite.IBatchSpritable>();
		private readonly BetterList<UIBatchSprite.IBatchSpritable> sorted = new BetterList<UIBatchSprite.IBatchSpritable>();
		
		public void BeginUpdate()
		{
			this.sorted.Clear();
		}
		
		/// <summary>
		/// Returns the same reused list every time. BeginUpdate, EndUpdate and the next call all
		/// clear it.
		/// </summary>
		public BetterList<UIBatchSprite.IBatchSpritable> UpdateRenderingOrder()
		{
			this.rendered.Clear();
			for(int i = 0; this.Members.Length != i; ++i){ this.Members[i].CollectRendered(this.rendered); }
			// List.Sort is not stable, so equal orders can come out in any order. For example, A's
			// entries at 5 and 1 with B's entry at 3 sort to 1, 3, 5.
			this.rendered.Sort((a, b) => a.RenderingOrder.CompareTo(b.RenderingOrder));
			
			this.sorted.Clear();
			for(int i = 0; this.rendered.Count != i; ++i){ this.sorted.Add(this.rendered[i]); }
			return this.sorted;
		}
		
		public void EndUpdate()
		{
			this.rendered.Clear();
			this.sorted.Clear();
		}
	}
}
