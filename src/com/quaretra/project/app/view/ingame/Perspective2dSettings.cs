/*
 * Computes a fan of Count points on the line y = Bottom below a single top point (0, Top), with
 * the spread set by Degree. It also builds midpoints between neighboring points and the vectors
 * between the top and each point. The Sample methods interpolate along those lines by a 0–1
 * factor. Reset must run before sampling. When Reset finds invalid settings, it nulls BottomPos,
 * which makes IsEnabled false.
 */
using UnityEngine;

namespace com.quaretra.project.app.view.ingame
{
    public sealed class Perspective2dSettings : MonoBehaviour
    {
        #region Factors
        public float Top;
        public float Bottom;
        public float Degree;
        public int Count;

        /// <summary>
        /// Set by Reset to Count − 1, the number of midpoints between neighboring bottom points.
        /// </summary>
        [HideInInspector]
        public int CenCount;

        public float Acceleration;

        public bool IsDivide;

        public bool IsEnabled { get { return null != BottomPos; } }
        #endregion

        #region Local Variables
        [HideInInspector]
        public Vector2 TopPos;

        [HideInInspector]
        public Vector2[] BottomPos;

        [HideInInspector]
        public Vector2[] TopToBottom;

        [HideInInspector]
        public Vector2[] BottomToTop;

        [HideInInspector]
        public Vector2[] BottomCenPos;

        [HideInInspector]
        public Vector2[] TopToBottomCen;

        [HideInInspector]
        public Vector2[] BottomCenToTop;
        #endregion

        #region Debug Variables
        public bool drawGizmo = true;
        #endregion

        #region Reset
        /// <summary>
        /// Degree must lie strictly between 0 and 90, and Bottom and Count must be non-zero.
        /// Otherwise Reset clears the main arrays and returns.
        /// </summary>
        public void Reset()
        {
            if (0f == Bottom || 0 == Count || 0f >= Degree || 90 <= Degree)
            {
                BottomPos = null;
                BottomToTop = null;
                TopToBottom = null;
                return;
            }

            var height = -(Bottom - Top);

            TopPos = new Vector2(0f, Top);
            BottomPos = new Vector2[Count];

            var radian = Degree * Mathf.Deg2Rad;

            var odd = 0 != Count % 2;
            var degree2Cnt = Count / 2;
            var arm = odd ? degree2Cnt + 1 : degree2Cnt;

            // Sets the half-spread of the fan. With Top 100, Bottom −100 and Degree 45, the height
            // is 200 and the width is 200. Count 4 then gives arm 2, armWV 100 and negOffset 50,
            // so the points are −150, −50, 50 and 150. Count 5 gives about −166.7, −66.7, 0, 66.7
            // and 166.7.
            var width = height / Mathf.Tan(radian);
            var armWV = width / arm;
            var negOffset = armWV * 0.5f;
            
            // Keeps the same two outermost points as the non-divided fan, then respaces every
            // interior point evenly between them.
            if (IsDivide)
            {
                {
                    var i = 0;
                    var cidx = 1f - (float)i / degree2Cnt;
                    var x = -width * cidx + negOffset;
                    BottomPos[i] = new Vector2(x, Bottom);
                }

                {
                    var i = degree2Cnt - 1;
                    var cidx = (float)(i + 1) / degree2Cnt;
                    var x = width * cidx - negOffset;
                    BottomPos[arm + i] = new Vector2(x, Bottom);
                }

                // 헤더 디비전 균일화
                for (int i = 1; i < Count - 1; ++i)
                {
                    var r = (float)i / (Count - 1);
                    BottomPos[i] = new Vector2(Mathf.Lerp(BottomPos[0].x, BottomPos[Count - 1].x, r), Bottom);
                }
            }
            else
            {
                for (int i = 0; i < degree2Cnt; ++i)
                {
                    var cidx = 1f - (float)i / degree2Cnt;
                    var x = -width * cidx + negOffset;
                    BottomPos[i] = new Vector2(x, Bottom);
                }
                for (int i = 0; i < degree2Cnt; ++i)
                {
                    var cidx = (float)(i + 1) / degree2Cnt;
                    var x = width * cidx - negOffset;
                    BottomPos[arm + i] = new Vector2(x, Bottom);
                }
                if (odd)
                {
                    // 중간 포지션 추가
                    BottomPos[degree2Cnt] = new Vector2(0f, Bottom);
                }
            }

            // Each midpoint lies halfway between neighboring points. For −150, −50, 50 and 150,
            // the midpoints are −100, 0 and 100.
            CenCount = Count - 1;
            if (0 < CenCount)
            {
                BottomCenPos = new Vector2[CenCount];

                for (int i = 0, ii = 1; i < CenCount; ++i, ++ii)
                {
                    BottomCenPos[i] = BottomPos[i];
                    BottomCenPos[i].x = Mathf.Lerp(BottomPos[i].x, BottomPos[ii].x, 0.5f);
                }
            }
            else
            {
                BottomCenPos = null;
            }

            BottomToTop = new Vector2[Count];
            TopToBottom = new Vector2[Count];
            for (int i = 0; i < Count; ++i)
            {
                TopToBottom[i] = BottomPos[i] - TopPos;
                BottomToTop[i] = TopPos - BottomPos[i];
            }

            if (0 < CenCount)
            {
                BottomCenToTop = new Vector2[CenCount];
                TopToBottomCen = new Vector2[CenCount];
                for (int i = 0; i < CenCount; ++i)
                {
                    TopToBottomCen[i] = BottomCenPos[i] - TopPos;
                    BottomCenToTop[i] = TopPos - BottomCenPos[i];
                }
            }
            else
            {
                BottomCenToTop = null;
                TopToBottomCen = null;
            }
        }

        /// <summary>
        /// Raises y01 to the power Acceleration. For example, 0.5 with Acceleration 2 gives 0.25.
        /// </summary>
        public float ToAcceleration(float y01)
        {
            return Mathf.Pow(y01, Acceleration);
        }

        /// <summary>
        /// With y01 = 0 it returns TopPos, and with y01 = 1 it returns the bottom point at index.
        /// </summary>
        public Vector2 SampleTopToBottom(int index, float y01)
        {
            return TopPos + TopToBottom[index] * y01;
        }

        public Vector2 SampleBottomToTop(int index, float y01)
        {
            return BottomPos[index] + BottomToTop[index] * y01;
        }

        public Vector2 SampleTopToBottomCen(int index, float y01)
        {
            return TopPos + TopToBottomCen[index] * y01;
        }

        public Vector2 SampleBottomCenToTop(int index, float y01)
        {
            return BottomCenPos[index] + BottomCenToTop[index] * y01;
        }
        #endregion
    }
}
