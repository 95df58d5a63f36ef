/*
 * Runs every tween as a coroutine on one hidden runner object, which the Runner property creates
 * on first use. Each public tween method builds two closures and hands them to StartTween: begin
 * reads or sets the starting value, and apply writes the value for an eased progress from 0 to 1.
 * RunTween waits the delay, calls begin and onStart, calls apply once per frame through Ease, then
 * ends with apply(1) and onEnd. activeTweens is shared by all tweens, and through it a new tween
 * cancels an older one of the same kind on the same object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Tweens with EZ GUI's easing curves, sprite swaps and small conversions. A new tween of the same kind
/// on an object replaces the one running there.
/// </summary>
public static class GHTool
{
	/// <summary>
	/// At most one tween runs per object and kind: a move and a scale can run together, but two
	/// moves cannot.
	/// </summary>
	private enum TweenKind
	{
		Position,
		Rotation,
		Scale,
		Fade
	}

	/// <summary>
	/// The cancelled flag is how StartTween stops a coroutine it cannot reach. RunTween checks the
	/// flag after the delay and after every frame.
	/// </summary>
	private class Tween
	{
		public GameObject target;
		public TweenKind kind;
		public float time;
		public float delay;
		public EZAnimation.EASING_TYPE easing;
		public Action begin;
		public Action<float> apply;
		public Action onStart;
		public Action onEnd;
		public bool cancelled;
	}

	/// <summary>
	/// Created lazily by Runner. Unity's == reports a destroyed runner as null, so a new runner is
	/// made the next time one is needed.
	/// </summary>
	private static GHTweenRunner runner;
	/// <summary>
	/// Holds the tweens that are waiting or running. Each one is removed when it finishes, is
	/// cancelled, or finds its target destroyed.
	/// </summary>
	private static List<Tween> activeTweens = new List<Tween>();

	#region Move

	public static void MoveTo(GameObject go, Vector3 position, float time)
	{
		MoveTo(go, position, time, 0f, EZAnimation.EASING_TYPE.Linear, null, null);
	}

	public static void MoveTo(GameObject go, Vector3 position, float time, float delay)
	{
		MoveTo(go, position, time, delay, EZAnimation.EASING_TYPE.Linear, null, null);
	}

	public static void MoveTo(GameObject go, Vector3 position, EZAnimation.EASING_TYPE easing, float time, float delay)
	{
		MoveTo(go, position, time, delay, easing, null, null);
	}

	public static void MoveTo(GameObject go, Vector3 position, float time, float delay, EZAnimation.EASING_TYPE easing, Action onStart = null, Action onEnd = null)
	{
		Transform t = go.transform;
		// begin fills from when the delay ends, not now, so a tween started during another move
		// sets off from wherever the object is at that moment.
		Vector3 from = Vector3.zero;
		StartTween(go, TweenKind.Position, time, delay, easing,
			delegate { from = t.localPosition; },
			delegate(float e) { t.localPosition = LerpUnclamped(from, position, e); },
			onStart, onEnd);
	}

	public static void Move(GameObject go, Vector3 from, Vector3 to, float time)
	{
		Transform t = go.transform;
		StartTween(go, TweenKind.Position, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate { t.localPosition = from; },
			delegate(float e) { t.localPosition = LerpUnclamped(from, to, e); },
			null, null);
	}

	public static void MoveBy(GameObject go, Vector3 delta, float time)
	{
		MoveBy(go, delta, time, 0f, EZAnimation.EASING_TYPE.Linear, null, null);
	}

	/// <summary>
	/// The move is measured from where the object is when the delay is over.
	/// </summary>
	public static void MoveBy(GameObject go, Vector3 delta, float time, float delay, EZAnimation.EASING_TYPE easing, Action onStart = null, Action onEnd = null)
	{
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		StartTween(go, TweenKind.Position, time, delay, easing,
			delegate { from = t.localPosition; },
			delegate(float e) { t.localPosition = LerpUnclamped(from, from + delta, e); },
			onStart, onEnd);
	}

	/// <summary>
	/// Slides the object to its UILocationInfo "in" place, in screen units: (0, 0) is the centre, ±1 the
	/// edges. The info's anchor names the point of the object that is put there.
	/// </summary>
	public static void MoveIn(GameObject go)
	{
		UILocationInfo info = go.GetComponent<UILocationInfo>();
		if (info == null)
		{
			Debug.LogError(go.name + " has no UILocationInfo to move in with");
			return;
		}

		Transform t = go.transform;
		// The iPad has its own in-position, chosen through GameModel.IsIPad.
		Vector3 screenPos = GameModel.IsIPad() ? info.Pos_IN_IPAD : info.Pos_IN;
		Vector3 worldPos = ScreenAnchoredPosition(go, screenPos, info.anchor);
		// ScreenAnchoredPosition returns a world point but MoveTo tweens localPosition, so the
		// point is converted into the parent's space first.
		Vector3 localPos = t.parent != null ? t.parent.InverseTransformPoint(worldPos) : worldPos;

		// isOut is cleared when the slide starts, not when it ends.
		info.isOut = false;
		MoveTo(go, localPos, info.animDuration, info.delay, info.InAnimationType, null, null);
	}

	#endregion

	#region Rotate

	public static void RotateTo(GameObject go, Vector3 euler, float time)
	{
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.zero;
		StartTween(go, TweenKind.Rotation, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate
			{
				from = t.localEulerAngles;
				// Each axis turns the short way. From 350° to 10°, ShortestAngle gives 20, so to
				// is 370 and the object turns +20° instead of −340°.
				to = from + new Vector3(ShortestAngle(from.x, euler.x), ShortestAngle(from.y, euler.y), ShortestAngle(from.z, euler.z));
			},
			delegate(float e) { t.localEulerAngles = LerpUnclamped(from, to, e); },
			null, null);
	}

	public static void RotateBy(GameObject go, Vector3 euler, float time)
	{
		RotateBy(go, euler, time, 0f, EZAnimation.EASING_TYPE.Linear, null, null);
	}

	/// <summary>
	/// Adds euler to the angles read when the delay ends, with no wrapping, so 720 on an axis makes
	/// two full turns.
	/// </summary>
	public static void RotateBy(GameObject go, Vector3 euler, float time, float delay, EZAnimation.EASING_TYPE easing, Action onStart = null, Action onEnd = null)
	{
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		StartTween(go, TweenKind.Rotation, time, delay, easing,
			delegate { from = t.localEulerAngles; },
			delegate(float e) { t.localEulerAngles = LerpUnclamped(from, from + euler, e); },
			onStart, onEnd);
	}

	/// <summary>
	/// Sets the euler angles to from, then turns to to (more than a full turn if the numbers say so).
	/// </summary>
	public static void Rotate(GameObject go, Vector3 from, Vector3 to, float time)
	{
		Transform t = go.transform;
		StartTween(go, TweenKind.Rotation, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate { t.localEulerAngles = from; },
			delegate(float e) { t.localEulerAngles = LerpUnclamped(from, to, e); },
			null, null);
	}

	/// <summary>
	/// Rocks the object's euler angles by ±magnitude and leaves it as it was.
	/// </summary>
	public static void Shake(GameObject go, Vector3 magnitude, float oscillations, float duration, float delay)
	{
		Transform t = go.transform;
		Vector3 rest = Vector3.zero;
		StartTween(go, TweenKind.Rotation, duration, delay, EZAnimation.EASING_TYPE.Linear,
			delegate { rest = t.localEulerAngles; },
			delegate(float e)
			{
				// The exact resting angles are restored at the end. The sine is not 0 at e = 1 for
				// every oscillation count; with 1.25, for example, it is 1.
				if (e >= 1f)
				{
					t.localEulerAngles = rest;
				}
				else
				{
					// With magnitude (0, 0, 10) and 2 oscillations, at e = 0.125 the angle is rest
					// + 10·sin(π/2), which is rest + 10.
					t.localEulerAngles = rest + magnitude * Mathf.Sin(2f * Mathf.PI * oscillations * e);
				}
			},
			null, null);
	}

	#endregion

	#region Scale

	public static void ScaleTo(GameObject go, Vector3 scale, float time)
	{
		ScaleTo(go, scale, time, 0f, EZAnimation.EASING_TYPE.Linear, null, null);
	}

	public static void ScaleTo(GameObject go, Vector3 scale, float time, float delay, EZAnimation.EASING_TYPE easing, Action onStart = null, Action onEnd = null)
	{
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		StartTween(go, TweenKind.Scale, time, delay, easing,
			delegate { from = t.localScale; },
			delegate(float e) { t.localScale = LerpUnclamped(from, scale, e); },
			onStart, onEnd);
	}

	public static void Scale(GameObject go, Vector3 from, Vector3 to, float time)
	{
		Transform t = go.transform;
		StartTween(go, TweenKind.Scale, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate { t.localScale = from; },
			delegate(float e) { t.localScale = LerpUnclamped(from, to, e); },
			null, null);
	}

	/// <summary>
	/// One pulse: grows to scaleUp in the first half of time and settles at scaleNormal in the second.
	/// </summary>
	public static void Pulsate(GameObject go, Vector3 scaleUp, Vector3 scaleNormal, float time)
	{
		Transform t = go.transform;
		Vector3 from = Vector3.zero;
		StartTween(go, TweenKind.Scale, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate { from = t.localScale; },
			delegate(float e)
			{
				// Each half rescales e to 0..1. At e = 0.25 the scale is halfway from the start to
				// scaleUp; at e = 0.75 it is halfway from scaleUp to scaleNormal.
				if (e < 0.5f)
				{
					t.localScale = LerpUnclamped(from, scaleUp, e * 2f);
				}
				else
				{
					t.localScale = LerpUnclamped(scaleUp, scaleNormal, (e - 0.5f) * 2f);
				}
			},
			null, null);
	}

	#endregion

	#region Fade

	/// <summary>
	/// An object with nothing to fade has its children faded.
	/// </summary>
	public static void FadeTo(GameObject go, float alpha, float time)
	{
		// The components are collected when FadeTo is called, while each start alpha is read at
		// begin. Entries destroyed before or during the fade are skipped.
		List<Component> faded = FadableComponents(go);
		float[] from = new float[faded.Count];
		StartTween(go, TweenKind.Fade, time, 0f, EZAnimation.EASING_TYPE.Linear,
			delegate
			{
				for (int i = 0; i < faded.Count; i++)
				{
					from[i] = faded[i] != null ? GetAlpha(faded[i]) : 0f;
				}
			},
			delegate(float e)
			{
				for (int i = 0; i < faded.Count; i++)
				{
					if (faded[i] != null)
					{
						// Linear for each component: a start alpha of 1 and a target of 0 give
						// 0.75 at e = 0.25.
						SetAlpha(faded[i], from[i] + (alpha - from[i]) * e);
					}
				}
			},
			null, null);
	}

	private static List<Component> FadableComponents(GameObject go)
	{
		List<Component> found = new List<Component>();
		AddFadables(found, go.GetComponents<tk2dBaseSprite>(), go.GetComponents<tk2dTextMesh>(), go.GetComponents<SpriteText>(), go.GetComponents<Renderer>());
		// Children are searched only when the object itself has nothing to fade, so an object with
		// its own sprite leaves its children alone.
		if (found.Count == 0)
		{
			AddFadables(found, go.GetComponentsInChildren<tk2dBaseSprite>(), go.GetComponentsInChildren<tk2dTextMesh>(), go.GetComponentsInChildren<SpriteText>(), go.GetComponentsInChildren<Renderer>());
		}
		return found;
	}

	// Sprites and texts colour their own meshes; a bare renderer is faded only when there are none.
	private static void AddFadables(List<Component> found, tk2dBaseSprite[] sprites, tk2dTextMesh[] texts, SpriteText[] spriteTexts, Renderer[] renderers)
	{
		found.AddRange(sprites);
		found.AddRange(texts);
		found.AddRange(spriteTexts);
		// Renderers are added only when no sprite or text was found, so the renderer of a sprite
		// or text that is already listed is not faded a second time.
		if (found.Count == 0)
		{
			found.AddRange(renderers);
		}
	}

	private static float GetAlpha(Component c)
	{
		tk2dBaseSprite sprite = c as tk2dBaseSprite;
		if (sprite != null)
		{
			return sprite.color.a;
		}
		tk2dTextMesh textMesh = c as tk2dTextMesh;
		if (textMesh != null)
		{
			return textMesh.color.a;
		}
		SpriteText spriteText = c as SpriteText;
		if (spriteText != null)
		{
			return spriteText.Color.a;
		}
		Renderer meshRenderer = c as Renderer;
		// In Unity, reading .material gives this renderer its own material instance, so fading one
		// object leaves the others that share the material unchanged.
		if (meshRenderer != null && meshRenderer.material != null)
		{
			return meshRenderer.material.color.a;
		}
		// A component of no known kind counts as fully opaque.
		return 1f;
	}

	private static void SetAlpha(Component c, float alpha)
	{
		Color color;
		tk2dBaseSprite sprite = c as tk2dBaseSprite;
		if (sprite != null)
		{
			color = sprite.color;
			color.a = alpha;
			sprite.color = color;
			return;
		}
		tk2dTextMesh textMesh = c as tk2dTextMesh;
		if (textMesh != null)
		{
			color = textMesh.color;
			color.a = alpha;
			textMesh.color = color;
			return;
		}
		SpriteText spriteText = c as SpriteText;
		if (spriteText != null)
		{
			color = spriteText.Color;
			color.a = alpha;
			spriteText.Color = color;
			return;
		}
		Renderer meshRenderer = c as Renderer;
		if (meshRenderer != null && meshRenderer.material != null)
		{
			color = meshRenderer.material.color;
			color.a = alpha;
			meshRenderer.material.color = color;
		}
	}

	#endregion

	#region Sprites

	public static void ChangeSprite(tk2dSprite sprite, string spriteName)
	{
		sprite.SetSprite(spriteName);
	}

	public static void ChangeSprite(GameObject go, string spriteName)
	{
		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite == null)
		{
			// Falls back to the first tk2d sprite among the children when the object has none of
			// its own.
			sprite = go.GetComponentInChildren<tk2dBaseSprite>();
		}
		if (sprite == null)
		{
			Debug.LogError("No tk2d sprite on " + go.name + " to show " + spriteName);
			return;
		}
		sprite.SetSprite(spriteName);
	}

	#endregion

	#region Conversions

	/// <summary>
	/// The member of enumType named (or numbered) by value, boxed; null when there is none.
	/// </summary>
	public static object GetEnum(Type enumType, string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		try
		{
			// Enum.Parse accepts member names or numbers, and Trim allows surrounding spaces.
			// IsDefined then rejects a number that has no member, such as "99" for an enum that
			// has no member with that value.
			object result = Enum.Parse(enumType, value.Trim());
			if (Enum.IsDefined(enumType, result))
			{
				return result;
			}
		}
		catch (ArgumentException)
		{
		}
		catch (OverflowException)
		{
		}
		return null;
	}

	/// <summary>
	/// Converts text to T (an enum by member name or number, else any convertible type). On failure
	/// result is T's default and the answer is false.
	/// </summary>
	public static bool TryConvert<T>(string value, out T result)
	{
		result = default(T);
		if (value == null)
		{
			return false;
		}
		if (typeof(T).IsEnum)
		{
			object parsed = GetEnum(typeof(T), value);
			if (parsed == null)
			{
				return false;
			}
			result = (T)parsed;
			return true;
		}
		try
		{
			// InvariantCulture makes "1.5" parse with a dot whatever language the device uses.
			result = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			result = default(T);
			return false;
		}
	}

	public static string ReplaceStringInString(string source, string find, string replace)
	{
		// string.Replace throws on an empty find, so the source comes back unchanged instead. A
		// null replace removes every occurrence of find.
		if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(find))
		{
			return source;
		}
		return source.Replace(find, replace ?? string.Empty);
	}

	public static Vector3 DivideBy(Vector3 a, Vector3 b)
	{
		// Divides component by component; a zero component in b gives infinity or NaN on that
		// axis, as float division does.
		return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
	}

	#endregion

	#region Tween engine

	private static GHTweenRunner Runner
	{
		get
		{
			if (runner == null)
			{
				GameObject go = new GameObject("GHTweenRunner");
				runner = go.AddComponent<GHTweenRunner>();
			}
			return runner;
		}
	}

	private static void StartTween(GameObject go, TweenKind kind, float time, float delay, EZAnimation.EASING_TYPE easing,
		Action begin, Action<float> apply, Action onStart, Action onEnd)
	{
		Tween tween = new Tween();
		tween.target = go;
		tween.kind = kind;
		tween.time = time;
		tween.delay = delay;
		tween.easing = easing;
		tween.begin = begin;
		tween.apply = apply;
		tween.onStart = onStart;
		tween.onEnd = onEnd;

		// Only one tween of a kind moves an object at a time: the newest one.
		for (int i = activeTweens.Count - 1; i >= 0; i--)
		{
			Tween other = activeTweens[i];
			// Tweens whose target was destroyed are dropped as well. Marking the old tween
			// cancelled makes its coroutine stop at its next check, without another apply and
			// without onEnd.
			if (other.target == null || (object.ReferenceEquals(other.target, go) && other.kind == kind))
			{
				other.cancelled = true;
				activeTweens.RemoveAt(i);
			}
		}

		// With no time and no delay, the tween runs the same steps as RunTween at once, inside
		// this call, and is never added to activeTweens.
		if (time <= 0f && delay <= 0f)
		{
			begin();
			if (onStart != null)
			{
				onStart();
			}
			apply(1f);
			if (onEnd != null)
			{
				onEnd();
			}
			return;
		}

		activeTweens.Add(tween);
		// Running on the shared runner means the tweened object needs no MonoBehaviour of its own.
		Runner.StartCoroutine(RunTween(tween));
	}

	private static IEnumerator RunTween(Tween tween)
	{
		if (tween.delay > 0f)
		{
			yield return new WaitForSeconds(tween.delay);
		}
		// A tween that was replaced, or whose object was destroyed while it waited, never calls
		// begin or onStart.
		if (tween.cancelled || tween.target == null)
		{
			activeTweens.Remove(tween);
			yield break;
		}

		tween.begin();
		if (tween.onStart != null)
		{
			tween.onStart();
		}

		float elapsed = 0f;
		// A zero time skips the loop, so a delayed tween of zero length jumps to its end value
		// once the delay is over.
		while (elapsed < tween.time)
		{
			// elapsed grows only after the yield, so the first frame applies progress 0.
			tween.apply(Ease(tween.easing, elapsed / tween.time));
			yield return null;
			if (tween.cancelled || tween.target == null)
			{
				activeTweens.Remove(tween);
				yield break;
			}
			elapsed += Time.deltaTime;
		}

		// The loop stops once elapsed reaches time, which can be before the last eased value
		// lands, so apply(1) sets the exact end value.
		tween.apply(1f);
		// Removed before onEnd, so activeTweens no longer holds this tween if onEnd starts a
		// follow-up tween.
		activeTweens.Remove(tween);
		if (tween.onEnd != null)
		{
			tween.onEnd();
		}
	}

	/// <summary>
	/// Progress 0..1 through the easing curve (Back, Elastic and Spring overshoot on the way).
	/// </summary>
	private static float Ease(EZAnimation.EASING_TYPE easing, float t)
	{
		// Both ends are clamped, so every curve starts at exactly 0 and ends at exactly 1,
		// whatever its formula gives at those points.
		if (t <= 0f)
		{
			return 0f;
		}
		if (t >= 1f)
		{
			return 1f;
		}

		const float back = 1.70158f;
		float u;
		switch (easing)
		{
			case EZAnimation.EASING_TYPE.QuadraticIn:
				return t * t;
			case EZAnimation.EASING_TYPE.QuadraticOut:
				// At t = 0.5 this gives 0.75: fast at the start, slowing into the end.
				return t * (2f - t);
			case EZAnimation.EASING_TYPE.QuarticIn:
				return t * t * t * t;
			case EZAnimation.EASING_TYPE.QuarticOut:
				u = 1f - t;
				return 1f - u * u * u * u;
			case EZAnimation.EASING_TYPE.SinusoidalOut:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case EZAnimation.EASING_TYPE.BackIn:
				return t * t * ((back + 1f) * t - back);
			case EZAnimation.EASING_TYPE.BackOut:
				// u runs from −1 to 0. At t = 0.5, u = −0.5 and 0.25·(2.70158·−0.5 + 1.70158) + 1
				// ≈ 1.09, already past 1.
				u = t - 1f;
				return u * u * ((back + 1f) * u + back) + 1f;
			case EZAnimation.EASING_TYPE.ElasticOut:
				// The swing decays as 2^−10t with a period of 0.3. The 0.075 shift is a quarter
				// period, so at t = 0 the result is −1 + 1 = 0.
				return (float)Math.Pow(2.0, -10.0 * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
			case EZAnimation.EASING_TYPE.BounceInOut:
				// Mirrors BounceOut: the first half bounces into 0.5 and the second bounces out of
				// it, and both halves give 0.5 at t = 0.5.
				if (t < 0.5f)
				{
					return (1f - BounceOut(1f - 2f * t)) * 0.5f;
				}
				return (1f + BounceOut(2f * t - 1f)) * 0.5f;
			case EZAnimation.EASING_TYPE.Spring:
				// Overshoots, then settles with a few shrinking swings.
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * (float)Math.Pow(1.0 - t, 2.2) + t) * (1f + 1.2f * (1f - t));
			default:
				return t;
		}
	}

	private static float BounceOut(float t)
	{
		// Four parabola arcs meet at 1/2.75, 2/2.75 and 2.5/2.75. Each later arc touches 1 at its
		// ends and dips to 0.75, 0.9375 and then 0.984375 in its middle.
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>
	/// Not clamped, so when Back, Elastic or Spring give progress above 1 or below 0, the value
	/// overshoots past its end points.
	/// </summary>
	private static Vector3 LerpUnclamped(Vector3 from, Vector3 to, float t)
	{
		return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
	}

	private static float ShortestAngle(float from, float to)
	{
		// C# % keeps the sign of the dividend, so delta lies in (−360, 360) before it is folded
		// into [−180, 180].
		float delta = (to - from) % 360f;
		if (delta > 180f)
		{
			delta -= 360f;
		}
		else if (delta < -180f)
		{
			delta += 360f;
		}
		return delta;
	}

	private static Vector3 ScreenAnchoredPosition(GameObject go, Vector3 screenPos, UILocationInfo.Anchor anchor)
	{
		Camera cam = ViewingCamera(go);
		Vector3 center = Vector3.zero;
		// Without a camera, the screen is taken as the ±1 square around the world origin.
		float halfHeight = 1f;
		float halfWidth = 1f;
		if (cam != null)
		{
			center = cam.transform.position;
			halfHeight = cam.orthographicSize;
			halfWidth = halfHeight * cam.aspect;
		}

		Vector3 extents = Vector3.zero;
		Collider box = go.GetComponent<Collider>();
		if (box != null)
		{
			// Half the collider's world size. Without a collider the extents stay zero, so the
			// object's pivot is what gets placed on the point.
			extents = box.bounds.size * 0.5f;
		}

		// Anchors are numbered 1..9 row by row from the top left.
		int column = ((int)anchor - 1) % 3;
		// Anchor 1 gives column 0, row 0, sideX −1 and sideY 1, which shifts the object right and
		// down by its extents and puts its top-left corner on the point. Anchor 5 gives 0 and 0
		// and places the centre there.
		int row = ((int)anchor - 1) / 3;
		float sideX = column - 1;
		float sideY = 1 - row;

		// z is kept from the object's current world position, so only x and y slide.
		return new Vector3(center.x + screenPos.x * halfWidth - sideX * extents.x,
			center.y + screenPos.y * halfHeight - sideY * extents.y,
			go.transform.position.z);
	}

	// A camera the object sits under, else the HUD camera if it is in the object's tree, else the main camera.
	private static Camera ViewingCamera(GameObject go)
	{
		Camera cam = go.GetComponentInParent<Camera>();
		if (cam != null)
		{
			return cam;
		}
		GameController gameController = Singleton<GameController>.instance;
		// The HUD camera is used only when it shares the object's root, so it is not picked for an
		// object in another hierarchy.
		if (gameController != null && gameController.hudCamera != null && gameController.hudCamera.transform.root == go.transform.root)
		{
			return gameController.hudCamera;
		}
		return Camera.main;
	}

	#endregion
}
