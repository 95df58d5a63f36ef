/*
 * Base behaviour for a UI panel that registers its GameObject with PanelModel when shown and
 * unregisters it when hidden or closed, optionally with short scale and fade animations. Start
 * calls Show, which adds the panel and, when animateInOut is set, plays a pop-in. Destroy either
 * removes and destroys at once or runs the hide animation first. OnDestroy calls Hide, so
 * RemovePanel runs however the GameObject goes away, even after Destroy has already called it.
 */
using UnityEngine;
using System.Collections;

public class PanelScript : MonoBehaviour {

    public tk2dSprite darkScreen;

    /// <summary>
    /// Read by Show and Destroy. Clearing it before Start makes both skip the coroutines and act
    /// instantly.
    /// </summary>
    protected bool animateInOut = true;
    bool customDestroyMethodCalled;

    protected virtual void Awake() { }

    protected virtual void Start() {
        Show();
    }

    protected virtual void OnDestroy() {
        Hide();
    }

    public virtual void Show() {
        PanelModel.AddPanel(gameObject);
        if (animateInOut) {
            StartCoroutine(ShowAnimated());
        }
    }

    public virtual void Hide() {
        PanelModel.RemovePanel(gameObject);
    }

    /// <summary>
    /// Inside this method, Destroy(gameObject) resolves to the static UnityEngine.Object.Destroy,
    /// because this parameterless overload cannot take an argument.
    /// </summary>
    public virtual void Destroy() {
        if (animateInOut) {
            StartCoroutine(HideAnimated(true));
        }
        else {
            PanelModel.RemovePanel(gameObject);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Remembers the dark screen's configured alpha, sets it to 0 and fades back up over 0.1s. The
    /// panel then scales from 95% to 105% and settles at its original scale. For example, a scale
    /// of (2,2,1) goes 1.9 → 2.1 → 2.0 on x and y, and z is left alone.
    /// </summary>
    protected virtual IEnumerator ShowAnimated() {
        if (darkScreen != null) {
            Color darkScreenColor = darkScreen.color;
            float colourAlpha = darkScreenColor.a;
            darkScreenColor.a = 0f;
            darkScreen.color = darkScreenColor;
            GHTool.FadeTo(darkScreen.gameObject, colourAlpha, 0.1f);
        }

        Vector3 originalScale = transform.localScale;
        GHTool.Scale(gameObject, new Vector3(0.95f * originalScale.x, 0.95f * originalScale.y, originalScale.z), new Vector3(1.05f * originalScale.x, 1.05f * originalScale.y, originalScale.z), 0.1f);
        yield return new WaitForSeconds(0.1f);
        GHTool.ScaleTo(gameObject, new Vector3(originalScale.x, originalScale.y, originalScale.z), 0.1f);
    }

    /// <summary>
    /// Shrinks to 80% while fading the dark screen out, then removes the panel from PanelModel.
    /// When destroyPanel is false it restores the scale and fades the dark screen to alpha 1, not
    /// to its earlier alpha.
    /// </summary>
    protected virtual IEnumerator HideAnimated(bool destroyPanel) {
        if (darkScreen != null) {
            GHTool.FadeTo(darkScreen.gameObject, 0f, 0.1f);
        }

        // Read before the shrink starts, so the non-destroy branch can restore the exact scale.
        Vector3 originalScale = transform.localScale;
        GHTool.ScaleTo(gameObject, new Vector3(0.8f * originalScale.x, 0.8f * originalScale.y, originalScale.z), 0.1f);
        yield return new WaitForSeconds(0.1f);
        PanelModel.RemovePanel(gameObject);
        if (destroyPanel) {
            Destroy(gameObject);
        }
        else {
            if (darkScreen != null) {
                GHTool.FadeTo(darkScreen.gameObject, 1f, 0.2f);
            }
            GHTool.ScaleTo(gameObject, new Vector3(originalScale.x, originalScale.y, originalScale.z), 0.1f);
        }
    }
}
