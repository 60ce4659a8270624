/*
 * Fills one album entry from a Params object: the cover texture is requested from the CDN, the
 * background and text take the given colours, and a bonus badge with its animation appears only
 * for a positive bonus. Callers get the single cached Params through GetParam, fill it and pass it
 * to Refresh. Each GetParam call clears and returns that same instance. IsDone is false only while
 * the object is active and the cover image component is disabled.
 */
namespace com.quaretra.project.app.view.sub
{
	using UnityEngine;
	using UnityEngine.UI;
	using Ext.Unity3D;
	using Ext.Unity3D.Cdn;
	using Ext.Unity3D.UI;
	using Ext.String;
	
	public class AlbumStarItemView : View
	{
		/// <summary> 파라메터 버퍼 </summary>
		private Params paramBuffer = null;
		
		/// =============================================== 멤버 변수 ================================================== ///
		/// 
		/// <Serialize variables>
		
		[SerializeField] private UICache box;
		[SerializeField] private UICache fill;
		[SerializeField] private UICache line;
		[SerializeField] private RawImage album;
		[SerializeField] private Text musicName;
		[SerializeField] private Text groupName;
		[SerializeField] private Text score;
		[SerializeField] private Button changeMusic;
		[SerializeField] private GameObject tagObject;
		[SerializeField] private Image tagImage;
		[SerializeField] private SpritesComponent tagSprites;
		[SerializeField] private Text addScore;
		[SerializeField] private Animator tagAnimation;

		/// =============================================== 멤버 함수 ================================================== ///
		/// 
		/// <public: methods>
		
		public Params GetParam()
		{
			// The first call creates the buffer and later calls clear and reuse it, so every
			// caller shares one instance.
			if (paramBuffer == null)			return paramBuffer = new Params();
			
			// Dispose resets only some fields; index, addScore and changeCount keep their values
			// from the previous fill unless the caller sets them again.
			paramBuffer.Dispose();
			return paramBuffer;
		}
		
		/// <public: properties>
		
		/// <summary>
		/// 앨범표지 이미지의 알파(getter/setter)
		/// </summary>
		public float AlbumAlpha
		{
			get
			{
				// Unity's overloaded bool check treats a destroyed image as false, so a missing
				// cover reads as fully opaque (1).
				if (album && album.gameObject)		return album.color.a;
				return 1f;
			}
			set
			{
				if (album && album.gameObject)		album.SetAlpha(value);
			}
		}
		
		/// <summary>
		/// 컨텐츠 갱신
		/// </summary>
		public void Refresh(Params p, bool isHideStars=false)
		{
			// 앨범
			album.SetCdnTexture(p.albumPath, null, null, true);
			
			// 배경
			fill.graphic.color = p.bgColor;
			
			// 곡명
			musicName.text = p.musicName;
			musicName.color = p.fontColor;
			
			// 앨범명
			groupName.text = p.groupName;
			groupName.color = p.fontColor;
			
			// 스코어
			if (score != null)		score.text = p.score.ToCommaSeparatedStringL();
			
			// 뱃지 태그
			if (tagObject != null)
			{
				// The bonus text is set even when the badge is hidden. With addScore 15 it reads
				// "+15 %", and the rich-text tags draw the percent sign smaller and bold.
				addScore.text = "+" + p.addScore + "<size=14><b> %</b></size>";				
				if (p.addScore > 0)
				{
					tagObject.SetActive(true);
					// The badge sprite is looked up by p.index, so index has to fall within the
					// sprites held by tagSprites.
					tagImage.sprite = tagSprites.GetSprite(p.index);
					tagAnimation.Play(0);
				}					
				else				
				{
					tagObject.SetActive(false);
					tagAnimation.Stop();
				}
				
			}
		}

		/// <summary> 완료 여부 </summary>
		public bool IsDone
		{
			get
			{
				// Returns false only when this view and its object exist, the object is itself
				// active and the cover image is disabled. A destroyed or inactive view counts as
				// done.
				if (this
						&& gameObject
						&& gameObject.activeSelf
						&& !album.enabled
				) return false;

				return true;
			}
		}

		/// ==================================================================================================== ///
		/// <Param Class>
		
		/// <summary> 파라메터 클래스 </summary>
		public class Params : System.IDisposable
		{
			public WWWFile.DownloadPath albumPath;
			public Color bgColor;
			public Color fontColor;
			public string musicName;
			public string groupName;
			public long score;
			public int difficult;
			public bool isCleared;
			
			public int index;
			public int addScore;
			public int changeCount;

			public void Dispose()
			{
				albumPath				= null;
				bgColor					= new Color();
				fontColor				= new Color();
				musicName				= null;
				groupName				= null;
				score					= 0;
				difficult				= 0;
				isCleared				= false;
			}
		}
	}
}
