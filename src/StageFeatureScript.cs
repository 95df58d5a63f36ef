/*
 * Base for a stage piece that ShowFeature activates; each enable runs OnFeatureEnabled, and
 * OnStageReset stays subscribed from Awake until OnDestroy.
 */
using UnityEngine;

public class StageFeatureScript : MonoBehaviour {
	public FeatureID featureID;

	protected virtual void Awake() {
		GameController.instance.StageResetDelegate += OnStageReset;
	}

	private void OnEnable() {
		OnFeatureEnabled();
	}

	public virtual void ShowFeature() {
		gameObject.SetActive(true);
	}

	protected virtual void OnFeatureEnabled() {

	}

	protected virtual void OnStageReset() {
	}

	protected virtual void OnDestroy() {
		GameController.instance.StageResetDelegate -= OnStageReset;
	}
}
