// Stand-in for the EZ GUI UI library: EZAnimation and the FadeSprite, FadeSpriteAlpha,
// FadeTextAlpha and AnimatePosition animations. Written from the game's call sites only: timed
// animations stepped every frame by a hidden EZAnimator object, made on first use.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed change of a value (a colour, an alpha, a local position) from a start to an end value.
/// It waits delay seconds, calls its start delegate, runs duration seconds through its
/// interpolator, writes the end value and calls its end delegate. Modes: To, from the current
/// value to the given one; By, from the begin value (or the current one) by the given amount;
/// FromTo and FromToValue, from the begin value (or the current one) to the given one. Values are
/// read when the delay is over. An animation whose target has been destroyed just ends.
/// </summary>
public abstract class EZAnimation
{
	public enum ANIM_MODE
	{
		To,
		By,
		FromTo,
		FromToValue
	}

	/// <summary>
	/// Value at time (0..duration) of a change from start by delta.
	/// </summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	/// <summary>
	/// Whatever the caller wants the end delegate to find.
	/// </summary>
	public object Data;

	private ANIM_MODE mode;
	private float[] beginValue;
	private float[] destValue;
	private Interpolator interpolator;
	private float duration;
	private float delay;
	private CompletionDelegate startDelegate;
	private CompletionDelegate endDelegate;

	private float createdAt;
	private float elapsed;
	private bool started;
	private float[] from;
	private float[] to;

	internal bool finished;

	protected void Launch(ANIM_MODE mode, float[] begin, float[] dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		this.mode = mode;
		beginValue = begin;
		destValue = dest;
		interpolator = interp ?? linear;
		this.duration = duration;
		this.delay = delay;
		startDelegate = startDel;
		endDelegate = endDel;
		createdAt = Time.time;
		EZAnimator.Add(this);
	}

	protected abstract bool TargetAlive();

	protected abstract float[] Read();

	protected abstract void Write(float[] value);

	/// <summary>
	/// Advances the animation by dt seconds; the frame it was made in does not count.
	/// </summary>
	internal void Step(float dt)
	{
		if (!TargetAlive())
		{
			finished = true;
			return;
		}
		if (Time.time == createdAt)
			return;
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay)
				return;
			started = true;
			Begin();
			if (startDelegate != null)
				startDelegate(this);
			if (!TargetAlive())
			{
				finished = true;
				return;
			}
		}
		float t = elapsed - delay;
		if (t >= duration)
		{
			Write(to);
			finished = true;
			if (endDelegate != null)
				endDelegate(this);
			return;
		}
		float p = interpolator(t, 0f, 1f, duration);
		float[] value = new float[from.Length];
		for (int i = 0; i < value.Length; i++)
			value[i] = from[i] + (to[i] - from[i]) * p;
		Write(value);
	}

	private void Begin()
	{
		from = (mode == ANIM_MODE.To || beginValue == null) ? Read() : beginValue;
		to = new float[from.Length];
		for (int i = 0; i < to.Length; i++)
			to[i] = (mode == ANIM_MODE.By) ? from[i] + destValue[i] : destValue[i];
	}

	public static float linear(float time, float start, float delta, float duration)
	{
		if (duration <= 0f)
			return start + delta;
		return start + delta * time / duration;
	}

	/// <summary>
	/// Springs away from the start, swinging wider and wider until it lands on the end.
	/// </summary>
	public static float elasticIn(float time, float start, float delta, float duration)
	{
		if (duration <= 0f || time >= duration)
			return start + delta;
		if (time <= 0f)
			return start;
		float period = duration * 0.3f;
		float u = time / duration - 1f;
		return start - delta * Mathf.Pow(2f, 10f * u) * Mathf.Sin((u * duration - period / 4f) * 2f * Mathf.PI / period);
	}

	/// <summary>
	/// Jumps at once toward the end and settles on it in narrowing swings.
	/// </summary>
	public static float elasticOut(float time, float start, float delta, float duration)
	{
		if (duration <= 0f || time >= duration)
			return start + delta;
		if (time <= 0f)
			return start;
		float period = duration * 0.3f;
		float u = time / duration;
		return start + delta + delta * Mathf.Pow(2f, -10f * u) * Mathf.Sin((u * duration - period / 4f) * 2f * Mathf.PI / period);
	}
}

/// <summary>
/// Steps every running animation each frame by Time.deltaTime. Made on first use and made again
/// when its object has been destroyed, dropping the animations of the world that went with it.
/// </summary>
internal class EZAnimator : MonoBehaviour
{
	private static EZAnimator current;

	private List<EZAnimation> running = new List<EZAnimation>();

	internal static void Add(EZAnimation anim)
	{
		if (current == null)
			current = new GameObject("EZAnimator").AddComponent<EZAnimator>();
		current.running.Add(anim);
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		foreach (EZAnimation anim in running.ToArray())
		{
			try
			{
				anim.Step(dt);
			}
			catch (System.Exception e)
			{
				anim.finished = true;
				Debug.LogError(e.ToString());
			}
		}
		running.RemoveAll(a => a.finished);
	}
}

/// <summary>
/// Fades a sprite's whole colour (SpriteRoot.SetColor every frame).
/// </summary>
public class FadeSprite : EZAnimation
{
	private SpriteRoot sprite;

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		FadeSprite anim = new FadeSprite();
		anim.sprite = sprite;
		anim.Launch(mode, null, new float[] { dest.r, dest.g, dest.b, dest.a }, interp, duration, delay, startDel, endDel);
		return anim;
	}

	protected override bool TargetAlive()
	{
		return sprite != null;
	}

	protected override float[] Read()
	{
		return new float[] { sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a };
	}

	protected override void Write(float[] v)
	{
		sprite.SetColor(new Color(v[0], v[1], v[2], v[3]));
	}
}

/// <summary>
/// Fades a sprite's alpha only; the colours' r, g and b are ignored and the sprite's kept.
/// </summary>
public class FadeSpriteAlpha : EZAnimation
{
	private SpriteRoot sprite;

	public static FadeSpriteAlpha Do(SpriteRoot sprite, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		FadeSpriteAlpha anim = new FadeSpriteAlpha();
		anim.sprite = sprite;
		anim.Launch(mode, new float[] { begin.a }, new float[] { dest.a }, interp, duration, delay, startDel, endDel);
		return anim;
	}

	protected override bool TargetAlive()
	{
		return sprite != null;
	}

	protected override float[] Read()
	{
		return new float[] { sprite.color.a };
	}

	protected override void Write(float[] v)
	{
		Color c = sprite.color;
		sprite.SetColor(new Color(c.r, c.g, c.b, v[0]));
	}
}

/// <summary>
/// Fades a label's alpha only; the colours' r, g and b are ignored and the label's kept.
/// </summary>
public class FadeTextAlpha : EZAnimation
{
	private SpriteText label;

	public static FadeTextAlpha Do(SpriteText label, ANIM_MODE mode, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return Make(label, mode, null, dest, interp, duration, delay, startDel, endDel);
	}

	public static FadeTextAlpha Do(SpriteText label, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return Make(label, mode, new float[] { begin.a }, dest, interp, duration, delay, startDel, endDel);
	}

	private static FadeTextAlpha Make(SpriteText label, ANIM_MODE mode, float[] begin, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		FadeTextAlpha anim = new FadeTextAlpha();
		anim.label = label;
		anim.Launch(mode, begin, new float[] { dest.a }, interp, duration, delay, startDel, endDel);
		return anim;
	}

	protected override bool TargetAlive()
	{
		return label != null;
	}

	protected override float[] Read()
	{
		return new float[] { label.color.a };
	}

	protected override void Write(float[] v)
	{
		Color c = label.color;
		label.SetColor(new Color(c.r, c.g, c.b, v[0]));
	}
}

/// <summary>
/// Moves an object's transform.localPosition.
/// </summary>
public class AnimatePosition : EZAnimation
{
	private GameObject target;

	public static AnimatePosition Do(GameObject target, ANIM_MODE mode, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return Make(target, mode, null, dest, interp, duration, delay, startDel, endDel);
	}

	public static AnimatePosition Do(GameObject target, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		return Make(target, mode, new float[] { begin.x, begin.y, begin.z }, dest, interp, duration, delay, startDel, endDel);
	}

	private static AnimatePosition Make(GameObject target, ANIM_MODE mode, float[] begin, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.target = target;
		anim.Launch(mode, begin, new float[] { dest.x, dest.y, dest.z }, interp, duration, delay, startDel, endDel);
		return anim;
	}

	protected override bool TargetAlive()
	{
		return target != null;
	}

	protected override float[] Read()
	{
		Vector3 p = target.transform.localPosition;
		return new float[] { p.x, p.y, p.z };
	}

	protected override void Write(float[] v)
	{
		target.transform.localPosition = new Vector3(v[0], v[1], v[2]);
	}
}
