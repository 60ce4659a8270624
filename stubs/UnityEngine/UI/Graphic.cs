// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image, RawImage) holding their state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			// Gives null when no material is set, where Unity falls back to a default UI material.
			get { return m_Material; }
			set { m_Material = value; }
		}

		public bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public virtual void SetNativeSize()
		{
		}

		// Applied at once (no tween without rendering).
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class TextGenerator
	{
		public int lineCount { get; internal set; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] float m_LineSpacing = 1f;
		TextGenerator layoutGenerator;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		string[] Lines
		{
			get { return m_Text.Split('\n'); }
		}

		// Plain estimate: half the font size per character of the longest line.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines) longest = Mathf.Max(longest, line.Length);
				return longest * m_FontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			// Counts only newline breaks with no wrapping, unlike Unity, which measures with the
			// font: "ab\ncd" at size 14 and spacing 1 gives 2 * 14 = 28.
			get { return Lines.Length * m_FontSize * m_LineSpacing; }
		}

		public TextGenerator cachedTextGeneratorForLayout
		{
			get
			{
				if (layoutGenerator == null) layoutGenerator = new TextGenerator();
				// Empty text gives 0 lines, otherwise the newline count plus one; wrapped lines
				// are not counted as Unity would after layout.
				layoutGenerator.lineCount = m_Text.Length == 0 ? 0 : Lines.Length;
				return layoutGenerator;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public bool fillClockwise
		{
			get { return m_FillClockwise; }
			set { m_FillClockwise = value; }
		}

		public override void SetNativeSize()
		{
			if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}

		public override void SetNativeSize()
		{
			if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
		}
	}
}
