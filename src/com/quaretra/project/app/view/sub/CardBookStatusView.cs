using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;
using Ext.Unity3D;

namespace com.quaretra.project.app.view.sub
{
	//====================================
	/// <summary>
	/// 카드 수집 상태 뷰
	/// </summary>
	//====================================
	public class CardBookStatusView : View
	{
		#region field
		//====================================
		// temp
		//====================================
		protected Param paramBuffer;

		//====================================
		// inspector
		//====================================
		/// <summary>
		/// 그룹 위치
		/// </summary>
		[SerializeField]
		private List<Vector2> gradePosition = null;
		/// <summary>
		/// 일의자리 위치
		/// </summary>
		[SerializeField]
		private Vector2 unitsPlacePosition = new Vector2(37F, 18F);
		//====================================
		// - UI
		/// <summary>
		/// 게이지 스프라이트
		/// </summary>
		[SerializeField]
		private SpritesComponent gaugeSprites;
		/// <summary>
		/// 게이지
		/// </summary>
		[SerializeField]
		private Image gauge;
		/// <summary>
		/// Tail Start
		/// </summary>
		[SerializeField]
		private Image tailStart;
		/// <summary>
		/// Tail End
		/// </summary>
		[SerializeField]
		private Image tailEnd;
		/// <summary>
		/// 그룹 스프라이트
		/// </summary>
		[SerializeField]
		private SpritesComponent gradeSprites;
		/// <summary>
		/// 그룹 애니
		/// </summary>
		[SerializeField]
		private UICache gradeAni = null;
		/// <summary>
		/// 그룹
		/// </summary>
		[SerializeField]
		private Image grade = null;
		/// <summary>
		/// 그룹 이펙트
		/// </summary>
		[SerializeField]
		private List<UICache> effectList = null;
		/// <summary>
		/// 맥시멈 레벨
		/// </summary>
		[SerializeField]
		private Image maxLevel;
		/// <summary>
		/// 레벨
		/// </summary>
		[SerializeField]
		private NumberBox level;
		#endregion

		#region method
		#region intilization
		/// <summary>
		/// 파라미터 값을 가져온다
		/// </summary>
		/// <returns></returns>
		public Param GetParam()
		{
			// Same reuse pattern: one buffer, reset and returned on every call.
			if(paramBuffer == null)
				return paramBuffer = new Param();

			paramBuffer.Dispose();
			return paramBuffer;
		}
		#endregion

		#region window
		/// <summary>
		/// 셀 상태 갱신
		/// </summary>
		/// <param name="p"></param>
		public void Refresh(Param p)
		{
			// The caller's object becomes the buffer, so a later GetParam resets and returns that
			// same object.
			paramBuffer = p;

			// 데이타가 null이면 return 한다.
			if(p == null)
			{
				return;
			}
			// 이하는 null 스위칭 처리되므로 return 추가
			if(grade == null)
				return;

			grade.sprite = gradeSprites.GetSprite(p.grade);
			// p.grade indexes both the sprite set and gradePosition, so the list needs an entry
			// for every grade.
			grade.transform.localPosition = gradePosition[p.grade];

			// Both hidden first; only an R grade shows one of them.
			maxLevel.gameObject.SetActive(false);
			level.gameObject.SetActive(false);

			if(p.isRGrade)
			{
				if(p.isMaxLevel)
				{
					maxLevel.gameObject.SetActive(true);
				}
				else
				{
					level.gameObject.SetActive(true);
					level.Value = (uint)p.level;

					// Single-digit levels move to unitsPlacePosition, e.g. level 7 sits at (37,
					// 18) by default; 10 and above stay at the origin.
					level.transform.localPosition = p.level < 10 ? unitsPlacePosition : Vector2.zero;
				}
				for(int i = 0, end = effectList.Count; i < end; ++i)
				{
					effectList[i].gameObject.SetActive(p.useEffect);
				}
			}
			else
			{
				// Non-R grades never show effects, whatever useEffect says.
				for(int i = 0, end = effectList.Count; i < end; ++i)
				{
					effectList[i].gameObject.SetActive(false);
				}
			}

			gauge.sprite = gaugeSprites.GetSprite(p.grade);
			SetGauge(p.gauge);
		}
		#endregion

		#region inner method
		/// <summary>
		/// 게이지 갱신
		/// </summary>
		/// <param name="gauge"></param>
		private void SetGauge(float gauge)
		{
			// Alpha
			if(gauge <= 0 || 1F <= gauge)
			{
				tailStart.gameObject.SetActive(false);
				tailEnd.gameObject.SetActive(false);
			}
			else
			{
				tailStart.gameObject.SetActive(true);
				tailEnd.gameObject.SetActive(true);
			}

			// 돌려먹기 때문에 시작 부터 셋팅해줘야함
			// Angle
			this.gauge.fillAmount = gauge;

			// Tail
			if(tailEnd.gameObject.activeSelf)
			{
				// Gauge to a point on a radius-65 circle: 0.25 gives 90°, sin 1, cos 0, so the end
				// sits at (65, 0); counter-clockwise fill mirrors x to -65.
				float angleGauge = gauge * 360F;
				float radianAngle = angleGauge * UnityEngine.Mathf.Deg2Rad;
				float sinAngle = UnityEngine.Mathf.Sin(radianAngle);
				float cosAngle = UnityEngine.Mathf.Cos(radianAngle);

				// 각도에 따른 흐름 반전
				if(!this.gauge.fillClockwise)
				{
					sinAngle *= -1;
				}

				// Tail colours are sampled from the gauge texture, so it must be readable for
				// GetPixel.
				Texture2D texture = this.gauge.sprite.texture;

				Vector2 gaugeSize = this.gauge.rectTransform.sizeDelta;
				gaugeSize.x *= 0.5F;
				gaugeSize.y *= 0.5F;

				// Offsets by half the rect size to turn centre-relative points into texture
				// pixels, e.g. a 200×200 rect samples the start at (100, 165).
				Vector2 gaugeStartPos = new Vector2(0F + gaugeSize.x, 65F + gaugeSize.y);
				Color gaugeStartColor = texture.GetPixel((int)(gaugeStartPos.x), (int)(gaugeStartPos.y));

				Vector2 gaugeEndPos = new Vector2(65F * sinAngle, 65F * cosAngle);
				Vector2 gaugeEndColorPos = new Vector2(gaugeEndPos.x + gaugeSize.x, gaugeEndPos.y + gaugeSize.y);
				Color gaugeEndColor = texture.GetPixel((int)(gaugeEndColorPos.x), (int)(gaugeEndColorPos.y));

				tailStart.color = gaugeStartColor;
				// Alpha is forced to 1 so a transparent sample still leaves the tail visible.
				tailStart.SetAlpha(1F);
				tailEnd.rectTransform.anchoredPosition = gaugeEndPos;
				tailEnd.color = gaugeEndColor;
				tailEnd.SetAlpha(1F);
			}
		}
		#endregion
		#endregion

		#region extra
		/// <summary>
		/// 파라미터
		/// </summary>
		public class Param : System.IDisposable
		{
			public int grade;
			public bool isRGrade;
			public bool isMaxLevel;
			public int level;
			public bool useEffect;
			public float gauge;

			public void Dispose()
			{
				grade = 0;
				isRGrade = false;
				isMaxLevel = false;
				level = 0;
				gauge = 0F;
			}
		}
		#endregion
	}
}
