using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> Many quads of one atlas drawn as one batch: each frame the caller asks for an entry by rendering order
	/// (BeginUpdate, RenderSprite ..., EndUpdate with the order a UIBatchSpriteSorter gives). Nothing is drawn here:
	/// the entries of the last frame are kept in their order. </summary>
	public class UIBatchSprite : MonoBehaviour
	{
		#region [types]
		public interface IBatchSpritable
		{
			UIBatchSprite Batch{ get; }
			int RenderingOrder{ get; }
		}
		
		public enum Pivot
		{
			TopLeft, Top, TopRight,
			Left, Center, Right,
			BottomLeft, Bottom, BottomRight,
		}
		
		// the texture coordinates of one sprite of the atlas
		public struct UVSet
		{
			public Rect UV;
		}
		
		public abstract class SpriteCache : IBatchSpritable
		{
			public UIBatchSprite Batch{ get; private set; }
			public int RenderingOrder{ get; set; }
			public Color color = Color.white;
			
			protected SpriteCache(UIBatchSprite batch){ this.Batch = batch; }
		}
		
		// one quad: its rect in the batch's local space and the sprite shown
		public class DefaultSpriteCache : SpriteCache
		{
			public int sprIdx = -1;
			public Rect rect;
			public Rect uv;
			
			public DefaultSpriteCache(UIBatchSprite batch) : base(batch){}
			
			public void UpdatePosition(Vector2 pos, Vector2 size, Pivot pivot)
			{
				int p = (int)pivot;
				float x = pos.x - size.x * (p % 3) * 0.5f;
				float y = pos.y - size.y * (2 - p / 3) * 0.5f;
				this.rect = new Rect(x, y, size.x, size.y);
			}
			public void UpdateUV(UIBatchSprite batch, int sprIdx)
			{
				this.sprIdx = sprIdx;
				this.uv = batch.UVSets[sprIdx].UV;
			}
		}
		#endregion
		
		public UIAtlas atlas;
		public string[] SpriteNames = new string[0];
		public Pivot SpriteDefaultPivot = Pivot.Center;
		
		public UVSet[] UVSets{ get; private set; }
		
		private readonly List<SpriteCache> caches = new List<SpriteCache>();
		private int usedCount;
		private readonly List<IBatchSpritable> drawn = new List<IBatchSpritable>();
		
		#region [MonoBehaviour]
		private void Awake()
		{
			this.ChangeSpriteNames();
		}
		#endregion
		
		// looks the sprites named by SpriteNames up in the atlas again
		public void ChangeSpriteNames()
		{
			UVSet[] sets = new UVSet[this.SpriteNames.Length];
			for(int i = 0; sets.Length != i; ++i)
			{
				Texture tex = this.atlas.texture;
				Rect outer = this.atlas.GetSprite(this.SpriteNames[i]).outer;
				sets[i].UV = new Rect(outer.xMin / tex.width, 1f - outer.yMax / tex.height, outer.width / tex.width, outer.height / tex.height);
			}
			this.UVSets = sets;
		}
		
		public void BeginUpdate()
		{
			this.usedCount = 0;
		}
		
		// the next entry of this frame (reused from the frames before), to be filled by the caller
		public IBatchSpritable RenderSprite(int renderingOrder)
		{
			if(this.caches.Count == this.usedCount){ this.caches.Add(this.CreateCache()); }
			SpriteCache cache = this.caches[this.usedCount++];
			cache.RenderingOrder = renderingOrder;
			return cache;
		}
		
		// the entries rendered since BeginUpdate, for a sorter
		internal void CollectRendered(List<IBatchSpritable> list)
		{
			for(int i = 0; this.usedCount != i; ++i){ list.Add(this.caches[i]); }
		}
		
		// keeps this frame's entries in the sorted order given (the entries of other batches are skipped)
		public void EndUpdate(BetterList<IBatchSpritable> sorted)
		{
			this.drawn.Clear();
			for(int i = 0; sorted.size != i; ++i)
			{ if(sorted[i].Batch == this){ this.drawn.Add(sorted[i]); } }
		}
		
		// no entries any more
		public void Clear()
		{
			this.usedCount = 0;
			this.drawn.Clear();
		}
		
		protected virtual SpriteCache CreateCache()
		{
			return new DefaultSpriteCache(this);
		}
	}
}
