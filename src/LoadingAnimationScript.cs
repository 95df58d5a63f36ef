using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The loading screen: a curtain drops in front of the view while a stage or map loads, and on out of
/// it when hidden. It stays down a moment so it never just flashes.
/// </summary>
public class LoadingAnimationScript : MonoBehaviour
{
	private const float MOVE_TIME = 0.35f;
	private const float MIN_SHOWN_TIME = 0.5f;
	// Used when there is no HUD camera to measure one screen height by.
	private const float DEFAULT_SCREEN_HEIGHT = 10f;

	public Action LoadingAnimationInDone;
	public Action LoadingAnimationOutDone;

	/// <summary>
	/// The part that moves; this object itself when not set.
	/// </summary>
	public Transform curtain;
	public tk2dTextMesh loadingText;

	private enum LoadingState
	{
		Idle,
		MovingIn,
		Shown,
		MovingOut
	}

	private LoadingState state = LoadingState.Idle;
	private bool hideRequested;
	private float shownTime;
	private Vector3 shownPosition;

	public void ShowLoadingScreen()
	{
		if (state != LoadingState.Idle)
		{
			return;
		}
		if (loadingText != null)
		{
			LocalizationModel.instance.SetFont(loadingText);
			loadingText.text = LocalizationModel.instance.GetLocalizedString("LOADING");
		}
		StartCoroutine(MoveIn());
	}

	public void HideLoadingScreen()
	{
		if (state == LoadingState.Shown)
		{
			StartCoroutine(MoveOut());
		}
		else if (state == LoadingState.MovingIn || state == LoadingState.Idle)
		{
			hideRequested = true;
		}
	}

	private IEnumerator MoveIn()
	{
		state = LoadingState.MovingIn;
		Transform moving = GetCurtain();
		shownPosition = moving.localPosition;
		yield return StartCoroutine(Slide(moving, shownPosition + Vector3.up * GetScreenHeight(), shownPosition));

		state = LoadingState.Shown;
		shownTime = Time.time;
		if (LoadingAnimationInDone != null)
		{
			LoadingAnimationInDone();
		}
		if (hideRequested && state == LoadingState.Shown)
		{
			StartCoroutine(MoveOut());
		}
	}

	private IEnumerator MoveOut()
	{
		state = LoadingState.MovingOut;
		float wait = MIN_SHOWN_TIME - (Time.time - shownTime);
		if (wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}

		Transform moving = GetCurtain();
		yield return StartCoroutine(Slide(moving, shownPosition, shownPosition + Vector3.down * GetScreenHeight()));

		state = LoadingState.Idle;
		hideRequested = false;
		if (LoadingAnimationOutDone != null)
		{
			LoadingAnimationOutDone();
		}
	}

	private IEnumerator Slide(Transform moving, Vector3 from, Vector3 to)
	{
		float elapsed = 0f;
		moving.localPosition = from;
		while (elapsed < MOVE_TIME)
		{
			yield return null;
			elapsed += Time.deltaTime;
			moving.localPosition = Vector3.Lerp(from, to, Mathf.Clamp(elapsed / MOVE_TIME, 0f, 1f));
		}
		moving.localPosition = to;
	}

	private Transform GetCurtain()
	{
		return curtain != null ? curtain : transform;
	}

	private float GetScreenHeight()
	{
		HUD hud = Singleton<HUD>.instance;
		if (hud != null && hud.hudCamera != null)
		{
			return hud.hudCamera.orthographicSize * 2f;
		}
		return DEFAULT_SCREEN_HEIGHT;
	}
}
