/*
 * A pooled UI particle system. ParticleEngine runs a coroutine that, every 1/emissionRate seconds
 * and only while the pool has a free cache, shows a cache and calls ParticleCache.Play with a
 * weighted random Info. Play draws lifetime, speed, size, spin and direction from that Info's
 * ranges. Each cache then moves and spins itself every frame and drives its CanvasGroup alpha
 * through fade-in, flash and fade-out. It hides itself in the pool when its lifetime ends or it
 * leaves showLimitRect. The engine's Update restarts or stops emission by duration, and calls
 * OnClose on idle frames once every cache is back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Unity3D;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.view.sub
{
  public class ParticleCache : Ext.Unity3D.UI.Pool.ImageCache
  {
    [SerializeField]
    private CanvasGroup canvasGroup;

    private Transform parent;
    private Vector3 startPosition;
    private Vector2 distance;

    private float startLifeTime;
    private float lifeTime;

    private bool isFadeIn;
    private float startFadeInTime;
    private float fadeInTime;
    private bool isFadeOut;
    private float startFadeOutTime;
    private float fadeOutTime;
    private bool isFlash;
    private float startFlashTime;
    private float flashTime;

    private float rotate;
    private float rotateSpeed;

    private Vector2 showLimitRect;

    public ParticleCache()
    { }

    private void Update()
    {
      // 부모의 위치 정보에 관계없이 시작 지점 기준의 상대적 localPostion을 유지하도록 해줌
      if (parent != null)
      {
        // With startPosition (0,0) and the parent now at (10,5), this gives (-10,-5), which
        // cancels the parent's move.
        float px = startPosition.x - parent.localPosition.x;
        float py = startPosition.y - parent.localPosition.y;
        this.transform.SetLocalPositionXY(px, py);
      }

      float now = Time.unscaledTime;
      var localPosition = this.Image.transform.localPosition;
      // distance is a step per frame, not per second: speed 2 at 60 fps moves about 120 units a
      // second.
      localPosition.x += distance.x;
      localPosition.y += distance.y;
      this.Image.transform.localPosition = localPosition;
      rotate += rotateSpeed;
      if (360 < rotate) rotate -= 360;
      var rotation = Quaternion.identity;
      rotation.eulerAngles = new Vector3(0, 0, rotate);
      // Slerp with t = 1 returns the target, so this simply sets the Z angle to rotate.
      this.Image.transform.rotation = Quaternion.Slerp(this.Image.transform.rotation, rotation, 1);

      bool killByPosition = false;
      // A zero showLimitRect turns the bounds check off. Otherwise, with a limit of (100,50), the
      // particle dies once |y| reaches 50, even while x is small.
      if (showLimitRect != Vector2.zero)
      {
        if (showLimitRect.x <= Mathf.Abs(localPosition.x) || showLimitRect.y <= Mathf.Abs(localPosition.y))
        {
          killByPosition = true;
        }
      }
      
      // FadeIn and FadeOut write alpha first, and UpdateFlash skips itself while either is active,
      // so flashing only runs between the fades.
      FadeIn(now);
      FadeOut(now);
      UpdateFlash(now);

      // With lifeTime 2 and 1 s elapsed, ratio is 0.5. A lifeTime of zero or less gives 1, which
      // hides the cache on its first frame.
      var ratio = 0 < lifeTime ? Mathf.Clamp01((now - startLifeTime) / lifeTime) : 1;
      if (ratio == 1 || killByPosition)
      {
        this.Pool.HideCache(this.Index);
      }
    }

    private void FadeIn(float now)
    {
      if (isFadeIn)
      {
        // With fadeInTime 0.5 and 0.25 s elapsed, alpha is 0.5.
        var ratio = 0 < fadeInTime ? Mathf.Clamp01((now - startFadeInTime) / fadeInTime) : 1;
        canvasGroup.alpha = ratio;
        if (ratio == 1)
        {
          isFadeIn = false;
        }
      }
    }

    private void FadeOut(float now)
    {
      // Play sets startFadeOutTime to lifeTime minus fadeOutTime, so the fade ends when the
      // lifetime does: lifeTime 3 with fadeOutTime 1 starts fading at 2 s.
      if (isFadeOut && startFadeOutTime <= now)
      {
        var ratio = 0 < fadeOutTime ? Mathf.Clamp01((now - startFadeOutTime) / fadeOutTime) : 1;
        canvasGroup.alpha = 1 - ratio;
        if (ratio == 1)
        {
          isFadeOut = false;
        }
      }
    }

    private void UpdateFlash(float now)
    {
      if (isFadeIn) return;
      if (isFadeOut && startFadeOutTime <= now) return;

      // Alpha alternates between rising and falling ramps of flashTime each, restarting its clock
      // at each end, so flashTime 0.2 gives one on-off cycle every 0.4 s.
      if (0 < flashTime)
      {
        var ratio = Mathf.Clamp01((now - startFlashTime) / flashTime);
        if (isFlash)
        {
          canvasGroup.alpha = ratio;
          if (ratio == 1)
          {
            startFlashTime = now;
            isFlash = false;
          }
        }
        else
        {
          canvasGroup.alpha = 1 - ratio;
          if (ratio == 1)
          {
            startFlashTime = now;
            isFlash = true;
          }
        }
      }
    }

    public void Play(RectTransform parent, ParticleCache.Info info, Vector2 showLimitRect)
    {
      // Unscaled time keeps particles animating while Time.timeScale is 0 or slowed.
      var now = Time.unscaledTime;
      this.transform.SetLocalPositionXY(0, 0);

      // 부모의 위치 정보에 관계없이 시작 지점 기준의 상대적 localPostion을 유지하도록 해줌
      this.parent = parent;
      if (parent != null)
      {
        this.startPosition = parent.localPosition;
      }

      // These defaults apply when info is null, which GetParticleInfo can return.
      var fadeInTime = 0f;
      var fadeOutTime = 0f;
      var flashTime = 0f;
      var radius = 0f;
      var rotateSpeed = 1f;
      var lifeTime = 1f;
      var speed = 1f;
      var size = 1f;

      Sprite sprite = null;
      if (info != null)
      {
        fadeInTime = info.fadeInTime;
        fadeOutTime = info.fadeOutTime;
        // A range is drawn uniformly only when min < max; otherwise min is used as a fixed value.
        lifeTime = info.minLifeTime < info.maxLifeTime ? UnityEngine.Random.Range(info.minLifeTime, info.maxLifeTime) : info.minLifeTime;
        flashTime = info.minFlashTime < info.maxFlashTime ? UnityEngine.Random.Range(info.minFlashTime, info.maxFlashTime) : info.minFlashTime;
        radius = info.minRadius < info.maxRadius ? UnityEngine.Random.Range(info.minRadius, info.maxRadius) : info.minRadius;
        speed = info.minSpeed < info.maxSpeed ? UnityEngine.Random.Range(info.minSpeed, info.maxSpeed) : info.minSpeed;
        size = info.minSize < info.maxSize ? UnityEngine.Random.Range(info.minSize, info.maxSize) : info.minSize;
        rotateSpeed = info.minRotateSpeed < info.maxRotateSpeed ? UnityEngine.Random.Range(info.minRotateSpeed, info.maxRotateSpeed) : info.minRotateSpeed;
        sprite = info.sprite;
      }
      
      this.canvasGroup.alpha = 0 < fadeInTime ? 0 : 1;
      this.isFadeIn = 0 < fadeInTime ? true : false;
      this.startFadeInTime = now;
      this.fadeInTime = fadeInTime;
      this.isFadeOut = 0 < fadeOutTime ? true : false;
      this.startFadeOutTime = now + lifeTime - fadeOutTime;
      this.fadeOutTime = fadeOutTime;
      this.startLifeTime = now;
      this.lifeTime = lifeTime;
      this.isFlash = 0 < flashTime ? true : false;
      this.startFlashTime = now;
      this.flashTime = flashTime;

      // Integer Range excludes 360, so the angle is a whole degree from 0 to 359. The same unit
      // vector sets both the start offset (times radius) and the step per frame (times speed).
      int angle = UnityEngine.Random.Range(0, 360);      // 0~360도를 라인을 360 선분을 나누기 위해 1도씩으로
      float radian = angle * Mathf.Deg2Rad;
      float x = Mathf.Cos(radian);
      float y = Mathf.Sin(radian);
      distance = new Vector2(x * speed, y * speed);
      var localPosition = new Vector2(x * radius, y * radius);
      // A start point on or beyond the parent rect's edge on an axis is negated on that axis: x =
      // 120 with xMax 100 becomes -120.
      if (parent != null)
      {
        if (localPosition.x <= parent.rect.xMin || parent.rect.xMax <= localPosition.x)
        {
          localPosition.x *= -1;
        }
        if (localPosition.y <= parent.rect.yMin || parent.rect.yMax <= localPosition.y)
        {
          localPosition.y *= -1;
        }
      }
      this.Image.transform.localPosition = localPosition;
      this.Image.transform.localScale = new Vector2(size, size);
      this.rotate = 0;
      this.rotateSpeed = rotateSpeed;

      if (sprite != null)
      {
        this.Image.sprite = sprite;
        this.Image.MakePixelPerfect();
      }

      this.showLimitRect = showLimitRect;
    }

    /// <summary>
    /// Min/max ranges for one particle kind. probability is a relative weight used by
    /// GetParticleInfo and defaults to 100.
    /// </summary>
    [Serializable]
    public class Info
    {
      public Info()
      {
        this.minLifeTime = 1f;
        this.maxLifeTime = 5f;
        this.minSpeed = 1f;
        this.maxSpeed = 5f;
        this.minSize = 1f;
        this.maxSize = 2f;
        this.probability = 100;
      }

      public float fadeInTime;
      public float fadeOutTime;
      public float minFlashTime;
      public float maxFlashTime;
      public float minRadius;
      public float maxRadius;
      public float minRotateSpeed;
      public float maxRotateSpeed;
      public Sprite sprite;

      public float minLifeTime;
      public float maxLifeTime;
      public float minSpeed;
      public float maxSpeed;
      public float minSize;
      public float maxSize;

      public int probability;
    }
  }

  public class ParticleEngine : Ext.Unity3D.Pool
  {
    public enum SPACE
    {
      World,
      Local
    }

    [SerializeField]
    private RectTransform cachedRectTransform;
    [SerializeField]
    private float emissionRate = 100;
    [SerializeField]
    private float duration = 5;
    [SerializeField]
    private Vector2 showLimitRect;

    [SerializeField]
    private ParticleCache.Info[] particleInfo;
    [SerializeField]
    private bool looping = true;
    [SerializeField]
    private bool autoPlay = true;
    [SerializeField]
    private SPACE space;
    [SerializeField]
    private RectTransform targetRectTransform;

    private bool isPlaying;
    private Coroutine coroutine;
    private float startDuration;

    public RectTransform CachedRectTransform
    {
      get
      {
        if (!cachedRectTransform)
        {
          cachedRectTransform = GetComponent<RectTransform>();
        }
        return cachedRectTransform;
      }
    }

    public RectTransform TargetRectTransform
    {
      get { return targetRectTransform; }
      set { targetRectTransform = value; }
    }

    void Start()
    {
      if (autoPlay)
      {
        Play();
      }
    }

    void Update()
    {
      if (isPlaying)
      {
        // When duration has elapsed, looping restarts the window; otherwise Stop ends spawning
        // while live particles finish on their own.
        var ratio = Mathf.Clamp01((Time.unscaledTime - startDuration) / duration);
        if (ratio == 1)
        {
          if (looping)
          {
            startDuration = Time.unscaledTime;
          }
          else
          {
            Stop();
          }
        }
      }
      else
      {
        // Equal counts are taken to mean every cache is back in the pool; OnClose repeats on each
        // such frame until Play runs again.
        if (this.Count == this.RemainCount)
        {
          OnClose();
        }
      }
    }

    public void Stop(bool isHide = false)
    {
      isPlaying = false;
      if (isHide)
      {
        HideAll();
      }
      if (coroutine != null)
      {
        CoroutineTaskManager.RemoveTask(coroutine);
        coroutine = null;
      }
    }

    public void Play(bool isForcePlay = false)
    {
      if (!isPlaying || isForcePlay)
      {
        // Play clears visible particles and replaces any running spawner, so a forced restart
        // never leaves two coroutines.
        HideAll();
        isPlaying = true;
        startDuration = Time.unscaledTime;
        if (coroutine != null)
        {
          CoroutineTaskManager.RemoveTask(coroutine);
        }
        coroutine = CoroutineTaskManager.AddTask(OnPlayTask());
      }
    }

    private IEnumerator OnPlayTask()
    {
      RectTransform target;
      while (looping || isPlaying)
      {
        // Nothing spawns while every cache is in use; the loop just waits for the next tick.
        if (0 < RemainCount)
        {
          target = null;
          if (space == SPACE.World)
          {
            if (targetRectTransform == null)
            {
              targetRectTransform = CachedRectTransform;
            }
            target = targetRectTransform;
          }

          var info = GetParticleInfo();
          int index = this.NextIndex;
          var cache = this.ShowCache(index) as ParticleCache;
          if (cache != null)
          {
            cache.Play(target, info, showLimitRect);
          }
        }
        yield return new WaitForSeconds(1 / emissionRate);
      }
    }

    /// <summary>
    /// Weighted pick: with weights 100 and 50 the total is 150, so a roll in [0,100) returns the
    /// first entry and [100,150) the second. An empty array yields null.
    /// </summary>
    private ParticleCache.Info GetParticleInfo()
    {
      int total = 0;
      for (int index = 0; index < particleInfo.Length; index++)
      {
        total += particleInfo[index].probability;
      }

      int sum = 0;
      int ranged = 0;
      var probability = UnityEngine.Random.Range(0, total);
      for (int index = 0; index < particleInfo.Length; index++)
      {
        var info = particleInfo[index];
        if (info == null) continue;

        ranged = sum + info.probability;

        if (sum <= probability && probability < ranged)
        {
          return info;
        }
        else
        {
          sum += info.probability;
        }
      }

      return null;
    }

    protected virtual void OnClose()
    { }
  }
}
