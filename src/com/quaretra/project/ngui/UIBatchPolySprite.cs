using UnityEngine;

namespace com.quaretra.project.ngui
{
	/// <summary> A UIBatchSprite whose entries are strips of quads given by their corners (four a quad) and texture coordinates. </summary>
	public class UIBatchPolySprite : UIBatchSprite
	{
		// quads [start, start + count) of pos/uv are drawn, in the colour given
		public class PolyCache : SpriteCache
		{
			public Vector2[] pos;
			public Vector2[] uv;
			public int start;
			public int count;
			
			public PolyCache(UIBatchSprite batch, int maxQuadCount) : base(batch)
			{
				this.pos = new Vector2[maxQuadCount * 4];
				this.uv = new Vector2[maxQuadCount * 4];
			}
		}
		
		public int MaxQuadCount = 3;
		
		protected override SpriteCache CreateCache()
		{
			return new PolyCache(this, this.MaxQuadCount);
		}
	}
}
