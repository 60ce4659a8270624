// Stand-in for the Unity engine: UnityEngine.UI layout (CanvasScaler, ContentSizeFitter, layout groups) as plain values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
			Expand,
			Shrink
		}

		[SerializeField] ScaleMode m_UiScaleMode;
		[SerializeField] ScreenMatchMode m_ScreenMatchMode;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize
		}

		[SerializeField] FitMode m_HorizontalFit;
		[SerializeField] FitMode m_VerticalFit;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

		// Sizes the rect to the preferred size of a Text on the same object (the only layout source here).
		public virtual void SetLayoutHorizontal()
		{
			Text text = GetComponent<Text>();
			RectTransform rt = transform as RectTransform;
			// MinSize is treated like PreferredSize here, where Unity sizes to the minimum width.
			if (m_HorizontalFit != FitMode.Unconstrained && text != null) rt.sizeDelta = new Vector2(text.preferredWidth, rt.sizeDelta.y);
		}

		public virtual void SetLayoutVertical()
		{
			Text text = GetComponent<Text>();
			RectTransform rt = transform as RectTransform;
			if (m_VerticalFit != FitMode.Unconstrained && text != null) rt.sizeDelta = new Vector2(rt.sizeDelta.x, text.preferredHeight);
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] RectOffset m_Padding = new RectOffset();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	/// <summary>
	/// The layout groups only hold their settings; they do not place their children as Unity's
	/// groups do.
	/// </summary>
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}
}
