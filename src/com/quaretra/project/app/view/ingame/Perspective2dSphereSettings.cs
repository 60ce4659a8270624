/*
 * Holds a circle set in the inspector (Center, Radius) and a list of angle ranges on it, and turns
 * angles into points on that circle. Every position helper ends in RadToPos, which moves Center
 * along a unit direction scaled by Radius; the degree variants convert to radians first. Reset
 * fills each DegreeInfo's cached midpoint, radians and positions from its start and end degrees,
 * so those caches follow Center and Radius only as they were when Reset last ran.
 */
using UnityEngine;
using System;

namespace com.quaretra.project.app.view.ingame
{
	public class Perspective2dSphereSettings : MonoBehaviour
	{
		public Vector2 Center;
		public float Radius;

		public DegreeInfo[] Degrees;

		/// <summary>
		/// A null Degrees counts as zero ranges instead of throwing.
		/// </summary>
		public int Count
		{
			get
			{
				return Degrees != null ? Degrees.Length : 0;
			}
		}

		/// <summary>
		/// Maps any angle into [0, 360): the remainder keeps the input's sign, so negatives are
		/// shifted up afterwards, e.g. -450 becomes -90, then 270.
		/// </summary>
		public static float NormalizeDegree(float degree)
		{
			if (-360f > degree || degree >= 360f)
			{
				degree %= 360f;
			}

			if (0f > degree)
			{
				degree += 360f;
			}

			return degree;
		}

		/// <summary>
		/// Interpolates counterclockwise after normalizing both ends; when from is not below to,
		/// the arc wraps through 0, e.g. 350 to 10 at t 0.5 gives 360, normalized to 0, and equal
		/// angles take the full circle, so 90 to 90 at t 0.5 gives 270.
		/// </summary>
		public static float LerpDegree(float from, float to, float t)
		{
			from = NormalizeDegree(from);
			to = NormalizeDegree(to);

			if (from < to)
			{
				return from + (to - from) * t;
			}
			else
			{
				to += 360f; // t=0f일때 from, t=1f일때 to값이 리턴되도록 360을 도합니다.
				return NormalizeDegree(from + (to - from) * t);
			}
		}

		public static Vector2 LerpDegreePos(float from, float to, float t, Vector2 center, float radius)
		{
			return RadToPos(LerpDegree(from, to, t) * Mathf.Deg2Rad, center, radius);
		}

		public Vector2 LerpDegreePos(float from, float to, float t)
		{
			return RadToPos(LerpDegree(from, to, t) * Mathf.Deg2Rad, Center, Radius);
		}

		public static Vector2 DegreeToPos(float degree, Vector2 center, float radius)
		{
			return RadToPos(degree * Mathf.Deg2Rad, center, radius);
		}

		public Vector2 DegreeToPos(float degree)
		{
			return RadToPos(degree * Mathf.Deg2Rad, Center, Radius);
		}

		public static Vector2 RadToPos(float theta, Vector2 center, float radius)
		{
			return center + RadToDirection(theta) * radius;
		}

		public Vector2 RadToPos(float theta)
		{
			return RadToPos(theta, Center, Radius);
		}

		public static Vector2 DegreeToDirection(float degree)
		{
			return RadToDirection(degree * Mathf.Deg2Rad);
		}

		/// <summary> 기준은 항상 3'oclock으로 반시계방향입니다. </summary>
		public static Vector2 RadToDirection(float theta)
		{
			return new Vector2(Mathf.Cos(theta), Mathf.Sin(theta));
		}

		/// <summary>
		/// Unity runs this in the editor when the component is added or reset; call it again after
		/// changing Center, Radius or a range so the caches match.
		/// </summary>
		public void Reset()
		{
			if (Degrees != null && 0 < Degrees.Length)
			{
				for (int i = 0; i < Degrees.Length; ++i)
				{
					var degree = Degrees[i];
					// Going through LerpDegree puts the midpoint of a wrapping range such as 300
					// to 60 at 0, not 180.
					degree.DegreeCenter = LerpDegree(degree.DegreeStart, degree.DegreeEnd, 0.5f);

					degree.ThetaStart = degree.DegreeStart * Mathf.Deg2Rad;
					degree.ThetaEnd = degree.DegreeEnd * Mathf.Deg2Rad;
					degree.ThetaCenter = degree.DegreeCenter * Mathf.Deg2Rad;

					degree.PosStart = RadToPos(degree.ThetaStart);
					degree.PosEnd = RadToPos(degree.ThetaEnd);
					degree.PosCenter = RadToPos(degree.ThetaCenter);
				}
			}
			else
			{
				// With no ranges, one range spanning nearly the whole circle is created, its
				// center set straight to 180.
				Degrees = new DegreeInfo[1];
				var degree = new DegreeInfo();
				degree.DegreeStart = 0f;
				degree.DegreeCenter = 180f;
				degree.DegreeEnd = 359.99f;

				degree.ThetaStart = degree.DegreeStart * Mathf.Deg2Rad;
				degree.ThetaEnd = degree.DegreeEnd * Mathf.Deg2Rad;
				degree.ThetaCenter = degree.DegreeCenter * Mathf.Deg2Rad;

				degree.PosStart = RadToPos(degree.ThetaStart);
				degree.PosEnd = RadToPos(degree.ThetaEnd);
				degree.PosCenter = RadToPos(degree.ThetaCenter);

				Degrees[0] = degree;
			}
		}

		/// <summary>
		/// The hidden fields are still serialized, so values cached by Reset are saved with the
		/// component.
		/// </summary>
		[Serializable]
		public class DegreeInfo
		{
			public float DegreeStart;
			[HideInInspector]
			[SerializeField]
			public float DegreeCenter;
			public float DegreeEnd;

			/// <summary> 3시에서 시작하는 각도 시작이어야 합니다.(반시계방향).[0f ~ 2 * PI) </summary>
			[HideInInspector, SerializeField]
			public float ThetaStart;
			[HideInInspector, SerializeField]
			public float ThetaEnd;
			[HideInInspector, SerializeField]
			public float ThetaCenter;

			/// <summary> Degree[DegreeStart] 값으로 구해진 위치 </summary>
			[HideInInspector, SerializeField]
			public Vector2 PosStart;
			/// <summary> Degree[DegreeEnd] 값으로 구해진 위치 </summary>
			[HideInInspector, SerializeField]
			public Vector2 PosEnd;
			/// <summary> Degree[DegreeCenter] 값으로 구해진 위치 </summary>
			[HideInInspector, SerializeField]
			public Vector2 PosCenter;
		}
	}
}
