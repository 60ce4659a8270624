/*
 * Spawns pooled particles at random points around a center and moves each toward the center over
 * its own lifetime with eased timing. Every particle is drawn as one quad per unit into a batched
 * poly sprite. Awake or Reset builds the pool and the per-frame spawn rate. A caller can seed the
 * screen with StartRandom, which gives particles random ages, and then calls UpdateParticles with
 * the current time and RenderParticles each frame. ParticlePool holds the live particles.
 * ParticleList is a depth-sorted snapshot of the pool, and it is read only when IsZ_Sorting is on.
 */
using System.Collections.Generic;

using UnityEngine;

using Ext.Collection.AntiGC;
using com.quaretra.project.ngui;

namespace com.quaretra.project.app.view.ingame
{
    public class Perspective2dParticle : MonoBehaviour
    {
        #region Factors
        [HideInInspector]
        public Vector3 CenterPos = Vector3.zero;
        /// <summary>
        /// Sets how many units each particle owns. It must be at least the longest PolyIndexes in
        /// Particles, because StartParticle and RenderParticle index Units by that array.
        /// </summary>
        public int ParticleUnitCapacity = 2;
        /// <summary>
        /// Converts per-second counts into per-frame rates in Reset.
        /// </summary>
        public float FramePerSec = 60f;
        public float GenerateRandomScale = 1f;
        /// <summary>
        /// Blends the spawn target between CountMin (0) and CountMax (1).
        /// </summary>
        public float Density = 0.5f;
        /// <summary>
        /// One random ratio picks both depth values: ratio 0 gives DistanceMax and Z_AxisMin, and
        /// ratio 1 gives DistanceMin and Z_AxisMax.
        /// </summary>
        public float DistanceMin = 2048f;
        public float DistanceMax = 2048f;
        public float Z_AxisMin = 2048f;
        public float Z_AxisMax = 2048f;
        /// <summary>
        /// Serves as both the pool capacity and the hard cap on live particles.
        /// </summary>
        public int CountMax = 30;
        /// <summary>
        /// GenerateParticles tops the pool back up to this count on every call, whatever the spawn
        /// rate.
        /// </summary>
        public int CountMin = 0;
        public float TimeSecMin = 2;
        public float TimeSecMax = 5;
        /// <summary>
        /// A particle is removed once its raw progress reaches this fraction, so it never fully
        /// arrives at the center.
        /// </summary>
        public float Time01CutOut = 0.95f;
        /// <summary>
        /// Accel is the exponent applied to progress. Values above 1 start slow, and values below 1
        /// start fast.
        /// </summary>
        public float AccelMin = 1f;
        public float AccelMax = 1f;
        public float DecelMin = 1f;
        public float DecelMax = 1f;
        public bool IsZ_Sorting = false;
        /// <summary>
        /// Multiplies the final alpha of every unit.
        /// </summary>
        public float ForceAlpha = 1f;

        public FastArray<ParticleObject> ParticleList { get; private set; }

        public float ParticleLifeFrame { get; private set; }
        public float ParticleGenerateChancePerFrame { get; private set; }
        public float ParticleGenerateRangePerFrame { get; private set; }

        /// <summary>
        /// Only strictly negative values are replaced, so zero passes unchanged. Each max is raised
        /// to its min. Reset does not call this method, and the derived rates in Reset read these
        /// fields.
        /// </summary>
        public void ResetFactors()
        {
            if (0 > ParticleUnitCapacity) ParticleUnitCapacity = 1;
            if (0f > FramePerSec) FramePerSec = 30f;
            if (0f > GenerateRandomScale) GenerateRandomScale = 1f;
            if (0f > Density) Density = 0f;
            if (DistanceMax < DistanceMin) DistanceMax = DistanceMin;
            if (Z_AxisMax < Z_AxisMin) Z_AxisMax = Z_AxisMin;
            if (0 > CountMin) CountMin = 0;
            if (CountMax < CountMin) CountMax = CountMin;
            if (0f > TimeSecMin) TimeSecMin = 0f;
            if (TimeSecMax < TimeSecMin) TimeSecMax = TimeSecMin;
            Time01CutOut = Mathf.Clamp01(Time01CutOut);
            if (0f > AccelMin) AccelMin = 0f;
            if (AccelMax < AccelMin) AccelMax = AccelMin;
            if (0f > DecelMin) DecelMin = 0f;
            if (DecelMax < DecelMin) DecelMax = DecelMin;
            if (null != Polygons)
            {
                for (var i = 0; i < Polygons.Length; ++i)
                {
                    var p = Polygons[i];
                    p.ColorInTime01 = Mathf.Clamp01(p.ColorInTime01);
                    p.ColorOutTime01 = Mathf.Clamp01(p.ColorOutTime01);
                }
            }
        }
        #endregion

        #region Sphere Setting
        public Perspective2dSphereSettings Perspective2dSetting;

        public void ResetSphereSetting()
        {
            if (null != Perspective2dSetting)
            {
                Perspective2dSetting.Reset();
            }
        }
        #endregion

        #region Unity2dSpriteUI
        public UIBatchPolySprite PolySprite;
        #endregion

        #region ParticleObject
        private CachedPool<ParticleObject> ParticlePool;

        /// <summary>
        /// Carries the fractional part of the spawn count from frame to frame, so rates below one
        /// per frame still spawn particles.
        /// </summary>
        private float AddCountMomentum = 0f;

        /// <summary>
        /// Sequential slot index into PolySprite, restarted at 0 on each render pass.
        /// </summary>
        private int RenderingOrder = 0;
        #endregion

        #region PolyInfoObject
        public PolyInfo[] Polygons;

        [System.Serializable]
        public class PolyInfo
        {
            /// <summary>
            /// Indexes into PolySprite.UVSets.
            /// </summary>
            public int[] SpriteIndexes;
            public Vector2 SizeMin;
            public Vector2 SizeMax;
            public Color ColorMin = Color.white;
            public Color ColorMax = Color.white;
            public Color ColorIn = Color.white;
            /// <summary>
            /// Progress at which the unit finishes fading in from ColorIn. ColorOutTime01 is the
            /// progress where it starts fading toward ColorOut.
            /// </summary>
            public float ColorInTime01 = 0f;
            public float ColorOutTime01 = 1f;
            public Color ColorOut = Color.white;
        }
        #endregion

        #region ParticleInfoObject
        public ParticleInfo[] Particles;
        /// <summary>
        /// Indexes into Perspective2dSetting.Degrees, and one is picked at random per particle.
        /// </summary>
        public int[] DegreeIndexes;

        [System.Serializable]
        public class ParticleInfo
        {
            public int[] PolyIndexes;
        }

        public class ParticleObject
        {
            public ParticleInfo ParticleInfo;
            public ParticleUnit[] Units;

            public Vector3 PosStart;
            public Vector3 Pos;
            public Vector3 Distance;
            public Vector3 Direction;
            public float Mag;
            public float Accel;
            public float Decel;
            public float TimeStartSec;
            public float TimeLengthSec;
            public float Time01;

            public class ParticleUnit
            {
                public PolyInfo PolyInfo;
                public int SprIdx;
                public Vector3 Size;
                public Color Color;
            }

            /// <summary>
            /// Sorts by z ascending and breaks ties by larger Time01 first. For example, z 5 sorts
            /// after z 3, and at equal z, Time01 0.8 sorts before 0.2.
            /// </summary>
            public static int Compare(ParticleObject l, ParticleObject r)
            {
                return l.Pos.z > r.Pos.z ? 1 : l.Pos.z < r.Pos.z ? -1 : l.Time01 < r.Time01 ? 1 : l.Time01 > r.Time01 ? -1 : 0;
            }

            /// <summary>
            /// Creates a bare object. Its Units are filled by Reserve during Reset.
            /// </summary>
            public static ParticleObject Allocate(CachedPool<ParticleObject> pool)
            {
                return new ParticleObject();
            }

            /// <summary>
            /// Replaces any existing units with unitCapacity fresh ones.
            /// </summary>
            public void Reserve(int unitCapacity)
            {
                Units = new ParticleUnit[unitCapacity];
                for (var i = 0; i < unitCapacity; ++i)
                {
                    Units[i] = new ParticleUnit();
                }
            }
        }
        #endregion

        #region Unity
        /// <summary>
        /// Skips setup when Reset has already built the pool.
        /// </summary>
        void Awake()
        {
            if (null == ParticlePool)
            {
                ParticlePool = new CachedPool<ParticleObject>(CountMax, ParticleObject.Allocate);
                ParticleList = new FastArray<ParticleObject>(CountMax);

                Reset();
            }
        }
        #endregion

        #region Basic Functions
        /// <summary>
        /// Builds the pool the first time it is called. Later calls empty the pool and grow its
        /// capacity to CountMax. Every node in AccessCache then gets fresh units sized by
        /// ParticleUnitCapacity.
        /// </summary>
        public void Reset()
        {
            if (null == ParticlePool)
            {
                ParticlePool = new CachedPool<ParticleObject>(CountMax, ParticleObject.Allocate);
                ParticleList = new FastArray<ParticleObject>(CountMax);
            }
            else
            {
                if (0 < ParticlePool.Count)
                {
                    Clear();
                }
                if (ParticlePool.Capacity < CountMax)
                {
                    ParticlePool.Reserve(CountMax);
                    ParticleList.Reserve(CountMax);
                }
            }

            var activeList = ParticlePool.AccessCache;
            for (var i = activeList.First;
                null != i; i = i.Next)
            {
                var p = i.Value;
                p.Reserve(ParticleUnitCapacity);
            }

            if (null != Perspective2dSetting)
            {
                CenterPos = Perspective2dSetting.Center;
                CenterPos.z = 0f;
            }

            // For example, TimeSecMin 2, TimeSecMax 5 and 60 fps give 3.5 × 60 = 210 frames.
            ParticleLifeFrame = Mathf.Lerp(TimeSecMin, TimeSecMax, 0.5f) * FramePerSec;
            // For example, CountMin 0, CountMax 30, Density 0.5, 60 fps and scale 1 give 15 / 60 =
            // 0.25 particles per frame.
            ParticleGenerateChancePerFrame = Mathf.Lerp(CountMin, CountMax, Density) / FramePerSec * GenerateRandomScale;
            ParticleGenerateRangePerFrame = ParticleGenerateChancePerFrame;
        }

        /// <summary>
        /// Builds the pool first if it is missing, then empties the pool, the list and the sprite,
        /// and drops the fractional carry.
        /// </summary>
        public void Clear()
        {
            if (null == ParticlePool)
            {
                Reset();
            }

            ParticlePool.Clear();
            ParticleList.Clear();

            if (null != PolySprite)
            {
                PolySprite.Clear();
            }

            AddCountMomentum = 0f;
        }

        /// <summary>
        /// Spawns particles with random ages, so the effect starts already in motion instead of
        /// growing in from nothing.
        /// </summary>
        public void StartRandom(float timeSec, float randScaleMin, float randScaleMax)
        {
            GenerateParticles(timeSec, randScaleMin, randScaleMax, true);
        }

        /// <summary>
        /// Moving particles first removes the expired ones, so their slots are free for this
        /// frame's spawns. Sorting comes last, so new particles are included.
        /// </summary>
        public void UpdateParticles(float timeSec, bool isGen)
        {
            TranslateParticles(timeSec);
            if (isGen)
            {
                GenerateParticles(timeSec, 0f, GenerateRandomScale, false);
            }
            if (IsZ_Sorting)
            {
                SortParticles();
            }
        }

        /// <summary>
        /// The node is held in r_i before advancing, because Remove unlinks it. Time01 keeps the
        /// eased value, and rendering reads that value for color fades and sorting.
        /// </summary>
        private void TranslateParticles(float timeSec)
        {
            var p_i = ParticlePool.First;
            while (null != p_i)
            {
                var r_i = p_i;
                var p = p_i.Value;
                var sec = timeSec - p.TimeStartSec;
                p.Time01 = sec / p.TimeLengthSec;

                if (Time01CutOut <= p.Time01)
                {
                    p_i = p_i.Next;
                    ParticlePool.Remove(r_i);
                    continue;
                }
                else
                {
                    if (1f != p.Accel)
                    {
                        // With Accel 2, raw progress 0.5 becomes 0.25.
                        p.Time01 = Mathf.Pow(p.Time01, p.Accel);
                    }
                    if (1f != p.Decel)
                    {
                        // The exponent is divided by current progress. With Decel 1 and progress
                        // 0.5, the result is 0.5² = 0.25.
                        p.Time01 = Mathf.Pow(p.Time01, p.Decel / p.Time01);
                    }
                }

                p.Pos = p.PosStart + p.Distance * p.Time01;
                p_i = p_i.Next;
            }
        }

        /// <summary>
        /// Stops when the pool is full. Otherwise it fills up to CountMin and then adds the
        /// whole-number part of the accumulated rate, capped by the space left. At 0.25 per frame
        /// with scale 1, one particle appears every fourth frame.
        /// </summary>
        private void GenerateParticles(float timeSec, float randScaleMin, float randScaleMax, bool isRandomTime)
        {
            if (ParticlePool.Count >= CountMax)
            {
                return;
            }

            for (var i = ParticlePool.Count; i < CountMin; ++i)
            {
                var p = ParticlePool.AllocLast().Value;
                StartParticle(timeSec, isRandomTime, p);
            }

            var remainder = CountMax - ParticlePool.Count;
            if (0 == remainder)
            {
                return;
            }

            var scale = UnityEngine.Random.Range(randScaleMin, randScaleMax);
            AddCountMomentum += scale * ParticleGenerateRangePerFrame;
            var addCount = (int)AddCountMomentum;
            AddCountMomentum -= addCount;
            addCount = Mathf.Min(remainder, addCount);
            for (var i = 0; i < addCount; ++i)
            {
                var p = ParticlePool.AllocLast().Value;
                StartParticle(timeSec, isRandomTime, p);
            }
        }

        /// <summary>
        /// A single ratio, rNorZ, ties the particle's traits together. At 0 it gets DistanceMax,
        /// Z_AxisMin, SizeMin, DecelMin and 1.5 times the lifetime. At 1 it gets DistanceMin,
        /// Z_AxisMax, SizeMax, DecelMax and 1.0 times the lifetime.
        /// </summary>
        private void StartParticle(float timeSec, bool isRandomTime, ParticleObject p)
        {
            var info = p.ParticleInfo = Particles[UnityEngine.Random.Range(0, Particles.Length)];

            var rNorZ = UnityEngine.Random.value;
            var dist = Mathf.Lerp(DistanceMax, DistanceMin, rNorZ);
            var zScale = Mathf.Lerp(Z_AxisMin, Z_AxisMax, rNorZ);
            var degreeIdx = DegreeIndexes[+UnityEngine.Random.Range(0, DegreeIndexes.Length)];
            var degree = Perspective2dSetting.Degrees[degreeIdx];
            // LerpDegreePos is passed the chosen degree range, a random fraction, CenterPos and
            // dist. Depth is then overwritten with zScale.
            p.PosStart = Perspective2dSphereSettings.LerpDegreePos(degree.DegreeStart, degree.DegreeEnd, UnityEngine.Random.value, CenterPos, dist);
            p.PosStart.z = zScale;
            p.Pos = p.PosStart;
            // Distance points from the start to CenterPos, whose z is 0, so Pos would reach the
            // center at progress 1.
            p.Distance = CenterPos - p.PosStart;
            p.Direction = p.Distance.normalized;
            p.Mag = p.Distance.magnitude;

            var rSprIdx = UnityEngine.Random.value;
            // All units of one particle share this ratio, so they tint alike.
            var rColorRatio = UnityEngine.Random.value;

            for (int i = 0, ii = info.PolyIndexes.Length; i < ii; ++i)
            {
                var u = p.Units[i];
                var polyInfo = u.PolyInfo = Polygons[info.PolyIndexes[i]];
                u.SprIdx = polyInfo.SpriteIndexes[UnityEngine.Random.Range(0, polyInfo.SpriteIndexes.Length)];
                u.Color = Color.Lerp(polyInfo.ColorMin, polyInfo.ColorMax, rColorRatio);
                u.Size = Vector3.Lerp(polyInfo.SizeMin, polyInfo.SizeMax, rNorZ);
            }

            p.Accel = UnityEngine.Random.Range(AccelMin, AccelMax);
            p.Decel = Mathf.Lerp(DecelMin, DecelMax, rNorZ);
            p.TimeStartSec = timeSec;
            p.TimeLengthSec = UnityEngine.Random.Range(TimeSecMin, TimeSecMax) * (0.5f + (1f - rNorZ * 0.5f));
            p.Time01 = 0f;

            // Backdates the start so the next move finds the particle part-way along. For example,
            // a length of 4 s at Time01 0.25 starts the particle 1 s earlier.
            if (isRandomTime)
            {
                p.Time01 = UnityEngine.Random.value;
                p.TimeStartSec -= p.TimeLengthSec * p.Time01;
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from the pool on every call, so the sort reflects this frame's
        /// positions.
        /// </summary>
        private void SortParticles()
        {
            ParticleList.Clear();
            for (var i = ParticlePool.First; null != i; i = i.Next)
            {
                ParticleList.Add(i.Value);
            }
            ParticleList.Sort(ParticleObject.Compare);
        }

        /// <summary>
        /// Draws in sorted order when Z sorting is on, and in pool order otherwise.
        /// </summary>
        public void RenderParticles()
        {
            RenderingOrder = 0;
            if (IsZ_Sorting)
            {
                for (int i = 0, ii = ParticleList.Count; i < ii; ++i)
                {
                    RenderParticle(ParticleList[i]);
                }
            }
            else
            {
                for (var i = ParticlePool.First; null != i; i = i.Next)
                {
                    RenderParticle(i.Value);
                }
            }
        }

        /// <summary>
        /// Draws each unit as a quad running from the head at Pos back along Direction. Length and
        /// height scale by z / Z_AxisMax. Vertices go head bottom, head top, tail top, tail bottom,
        /// and the head takes the right edge of the UV rect.
        /// </summary>
        private void RenderParticle(ParticleObject p)
        {
            var pInfo = p.ParticleInfo;
            for (int i = 0, ii = pInfo.PolyIndexes.Length; i < ii; ++i)
            {
                var u = p.Units[i];
                var polyInfo = u.PolyInfo;
                var size = (Vector2)u.Size;
                var color = u.Color;

                // For example, ColorInTime01 0.2 at progress 0.1 gives ratio 0.5, which is halfway
                // from ColorIn to the unit color.
                if (polyInfo.ColorInTime01 > p.Time01)
                {
                    var ratio = p.Time01 / polyInfo.ColorInTime01;
                    color = Color.Lerp(polyInfo.ColorIn, color, ratio);
                }
                // For example, ColorOutTime01 0.8 at progress 0.9 gives ratio (0.9 − 0.8) / 0.2 =
                // 0.5 toward ColorOut.
                if (polyInfo.ColorOutTime01 < p.Time01)
                {
                    var ratio = (p.Time01 - polyInfo.ColorOutTime01) / (1f - polyInfo.ColorOutTime01);
                    color = Color.Lerp(color, polyInfo.ColorOut, ratio);
                }

                color.a *= ForceAlpha;

                var poly = (UIBatchPolySprite.PolyCache)PolySprite.RenderSprite(RenderingOrder++);
                var porigin = p.Pos;

                var far = (p.Pos.z / Z_AxisMax);
                var pLenX = size.x * far;
                var dirX = p.Direction * pLenX;
                var porigin2 = p.Pos - dirX;

                var far1 = far;
                // The tail's height factor adds the tail's own depth ratio to the head's.
                var far2 = far + porigin2.z / Z_AxisMax;
                var pHeight = size.y * far1 * 0.5f;
                var pHeight2 = size.y * far2 * 0.5f;

                poly.pos[0].x = porigin.x;
                poly.pos[0].y = porigin.y - pHeight;
                poly.pos[1].x = porigin.x;
                poly.pos[1].y = porigin.y + pHeight;
                poly.pos[2].x = porigin2.x;
                poly.pos[2].y = porigin2.y + pHeight2;
                poly.pos[3].x = porigin2.x;
                poly.pos[3].y = porigin2.y - pHeight2;

                var uv = PolySprite.UVSets[u.SprIdx].UV;
                poly.uv[0].x = uv.xMax;
                poly.uv[0].y = uv.yMin;
                poly.uv[1].x = uv.xMax;
                poly.uv[1].y = uv.yMax;
                poly.uv[2].x = uv.xMin;
                poly.uv[2].y = uv.yMax;
                poly.uv[3].x = uv.xMin;
                poly.uv[3].y = uv.yMin;
                poly.start = 0;
                poly.count = 1;
                poly.color = color;
            }
        }
        #endregion
    }
}
