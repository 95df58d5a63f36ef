/*
 * Animates the alpha of the sprite, text and LWF components on its own GameObject, changing only
 * alpha and keeping each colour's red, green and blue. Start caches the components and can drop
 * them to fadeOutAmount at once; Update then drives three modes off one shared fadeTimer: an
 * endless ping-pong between fadeOutAmount and fadeInAmount, a one-shot fade started by FadeObject,
 * and a hold followed by a reverse fade for the fade-in, stay, fade-out overloads. A nonzero
 * delayStart holds off all of Update until the delay coroutine clears isDelayed.
 */
using UnityEngine;
using System.Collections;

public class FadeScript : MonoBehaviour {

    /// <summary>
    /// When set, Start drops each found component's alpha to fadeOutAmount and starts the loop in
    /// its fade-in direction.
    /// </summary>
    public bool startFaded;
    public bool loopFade;
    /// <summary>
    /// Length of one half of the loop; a full cycle from faded to shown and back takes twice this.
    /// </summary>
    public float loopFadeDuration = 5.0f;
    public float fadeInAmount = 1.00f;
    /// <summary>
    /// Low end of the loop and the starting alpha when startFaded is set; defaults to zero.
    /// </summary>
    public float fadeOutAmount;
    /// <summary>
    /// When true, this component removes itself once a one-shot fade ends. The five-argument
    /// FadeObject clears it so the hold phase can follow, and the hold phase sets it back before
    /// the fade out.
    /// </summary>
    public bool destroyInFadeObjectEnum = true;
    
    public float delayStart;
    /// <summary>
    /// Shared by the loop, fade and hold phases; each resets it to zero when its time runs out.
    /// </summary>
    protected float fadeTimer;
	protected tk2dBaseSprite baseSprite;
    protected SpriteText baseText;
    protected tk2dTextMesh baseTextMesh;
    protected LWFSprite baseLWFSprite;
    protected bool isDelayed;
    /// <summary>
    /// Loop direction: true means alpha is rising toward fadeInAmount.
    /// </summary>
    protected bool isFadingIn;
    protected bool isFading;
    /// <summary>
    /// Length of the current phase: the fade-in time, then the hold time, then the fade-out time.
    /// </summary>
    protected float fadeTime;
    protected float startOpacity;
    protected float endOpacity;
    /// <summary>
    /// Stored by the five-argument FadeObject and copied into fadeTime when the fade in and the
    /// hold finish.
    /// </summary>
    protected float holdTime;
    protected float fadeOutTime;
    protected bool isHolding;


    // Use this for initialization
    public void Start () {
        
        // Any nonzero delay blocks Update until the coroutine clears isDelayed.
        if(delayStart != 0) {
            isDelayed = true;
            StartCoroutine(DelayStart(delayStart));
        }

        // Each lookup is independent, so an object carrying several of these components fades them
        // all together.
        baseSprite = gameObject.GetComponent<tk2dBaseSprite>();
        if(baseSprite != null && startFaded == true) {
            Color newColour = baseSprite.color;
            newColour.a = fadeOutAmount;
            baseSprite.color = newColour;
            isFadingIn = true;
        }
        baseText = gameObject.GetComponent<SpriteText>();
        if(baseText != null && startFaded == true) {
            Color newColour = baseText.Color;
            newColour.a = fadeOutAmount;
            baseText.Color = newColour;
            isFadingIn = true;
        }
        baseTextMesh = gameObject.GetComponent<tk2dTextMesh>();
        if(baseTextMesh != null && startFaded == true) {
            Color newColour = baseTextMesh.color;
            newColour.a = fadeOutAmount;
            baseTextMesh.color = newColour;
            isFadingIn = true;
        }
        baseLWFSprite = gameObject.GetComponent<LWFSprite>();
        if(baseLWFSprite != null && startFaded == true) {
            // The LWF sprite's alpha lives on its renderer's material colour; reading .material
            // gives this renderer its own material instance, so objects sharing the material are
            // unaffected.
            Color newColour = baseLWFSprite.GetComponent<Renderer>().material.color;
            newColour.a = fadeOutAmount;
            baseLWFSprite.GetComponent<Renderer>().material.color = newColour;
            isFadingIn = true;
        }
	}

    IEnumerator DelayStart(float delayTime) {
        yield return new WaitForSeconds(delayTime);
        isDelayed = false;
    }
	
	// Update is called once per frame
	public void Update () {
        if(isDelayed == false) {
            
            // Each half-cycle of loopFadeDuration seconds moves alpha linearly between
            // fadeOutAmount and fadeInAmount, then the direction flips. Example with 0, 1 and 5
            // seconds: fading in at fadeTimer 2 gives alpha 0.4, fading out at 2 gives 0.6.
            if(loopFade == true) {
                fadeTimer += Time.deltaTime;
                // On the frame the direction flips no alpha is written, so the previous frame's
                // value stands for that frame.
                if(fadeTimer >= loopFadeDuration) {
                    isFadingIn = !isFadingIn;    // Flip the value
                    fadeTimer = 0.0f;
                }
                else {
                    if(baseSprite != null) {
                        Color newColour = baseSprite.color;
                        if(isFadingIn == true) {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer / loopFadeDuration));
                        }
                        else {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * ((loopFadeDuration - fadeTimer) / loopFadeDuration));    
                        }
                        baseSprite.color = newColour;
                    }
                    if(baseText != null) {
                        Color newColour = baseText.Color;
                        if(isFadingIn == true) {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer / loopFadeDuration));
                        }
                        else {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * ((loopFadeDuration - fadeTimer) / loopFadeDuration));    
                        }
                        baseText.Color = newColour;
                    }
                    if(baseTextMesh != null) {
                        Color newColour = baseTextMesh.color;
                        if(isFadingIn == true) {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer / loopFadeDuration));
                        }
                        else {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * ((loopFadeDuration - fadeTimer) / loopFadeDuration));    
                        }
                        baseTextMesh.color = newColour;
                    }
                    if(baseLWFSprite != null) {
                        Color newColour = baseLWFSprite.GetComponent<Renderer>().material.color;
                        if(isFadingIn == true) {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer / loopFadeDuration));
                        }
                        else {
                            newColour.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * ((loopFadeDuration - fadeTimer) / loopFadeDuration));    
                        }
                        baseLWFSprite.GetComponent<Renderer>().material.color = newColour;
                    }
                }
            }
            // One-shot fade: alpha goes linearly from startOpacity to endOpacity over fadeTime.
            // Example: start 1, end 0, fadeTime 2 and fadeTimer 0.5 give alpha 0.75.
            if(isFading == true) {
                fadeTimer += Time.deltaTime;
                // Once the time has passed the end alpha is written exactly, so frame timing can't
                // leave the fade short of its target.
                if(fadeTimer > fadeTime) {
                    isFading = false;
                    fadeTimer = 0.0f;
                    if(baseSprite != null) {
                        Color newColour = baseSprite.color;
                        newColour.a = endOpacity;
                        baseSprite.color = newColour;
                    }
                    if(baseText != null) {
                        Color newColour = baseText.Color;
                        newColour.a = endOpacity;
                        baseText.Color = newColour;
                    }
                    if(baseTextMesh != null) {
                        Color newColour = baseTextMesh.color;
                        newColour.a = endOpacity;
                        baseTextMesh.color = newColour;
                    }
                    if(baseLWFSprite != null) {
                        Color newColour = baseLWFSprite.GetComponent<Renderer>().material.color;
                        newColour.a = endOpacity;
                        baseLWFSprite.GetComponent<Renderer>().material.color = newColour;
                    }
                    // Destroy(this) removes only this component, leaving the object at its final
                    // alpha.
                    if(destroyInFadeObjectEnum == true) {
                        Destroy(this);
                    }
                    else {
                        // Enters the hold phase, reusing fadeTime for the hold length; fadeTimer
                        // was already reset above.
                        isHolding = true;
                        fadeTime = holdTime;
                    }
                }
                else {
                    if(baseSprite != null) {
                        Color newColour = baseSprite.color;
                        newColour.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer / fadeTime));
                        baseSprite.color = newColour;
                    }
                    if(baseText != null) {
                        Color newColour = baseText.Color;
                        newColour.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer / fadeTime));
                        baseText.Color = newColour;
                    }
                    if(baseTextMesh != null) {
                        Color newColour = baseTextMesh.color;
                        newColour.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer / fadeTime));
                        baseTextMesh.color = newColour;
                    }
                    if(baseLWFSprite != null) {
                        Color newColour = baseLWFSprite.GetComponent<Renderer>().material.color;
                        newColour.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer / fadeTime));
                        baseLWFSprite.GetComponent<Renderer>().material.color = newColour;
                    }
                }
            }

            // Holding for new fade time
            if(isHolding == true) {
                // After the hold, start and end alphas swap and the fade restarts for fadeOutTime;
                // with destroyInFadeObjectEnum now true the component removes itself at the end.
                // Example: 0 to 1 over 0.5 seconds, hold 2, then 1 back to 0 over 0.5.
                fadeTimer += Time.deltaTime;
                if(fadeTimer >= fadeTime) {
                    isHolding = false;
                    fadeTimer = 0.0f;
                    fadeTime = fadeOutTime;
                    destroyInFadeObjectEnum = true;
                    float tmpOpacity = startOpacity;
                    startOpacity = endOpacity;
                    endOpacity = tmpOpacity;
                    isFading = true;
                }
            }
        }
    }

    /// <summary>
    /// Fades from the current alpha to iOpacity over iDuration. Components are looked up again if
    /// missing, which covers calls made before Start. With several components, startOpacity comes
    /// from the last one checked, so the LWF sprite wins over the text mesh, SpriteText and sprite.
    /// </summary>
    public void FadeObject(float iOpacity, float iDuration) {
        fadeTime = iDuration;
        fadeTimer = 0.0f;

        if(baseSprite == null) {
            baseSprite = gameObject.GetComponent<tk2dBaseSprite>();
        }
        if(baseSprite != null) {
            startOpacity = baseSprite.color.a;
        }
        if(baseText == null) {
            baseText = gameObject.GetComponent<SpriteText>();
        }
        if(baseText != null) {
            startOpacity = baseText.Color.a;
        }
        if(baseTextMesh == null) {
            baseTextMesh = gameObject.GetComponent<tk2dTextMesh>();
        }
        if(baseTextMesh != null) {
            startOpacity = baseTextMesh.color.a;
        }
        if(baseLWFSprite == null) {
            baseLWFSprite = gameObject.GetComponent<LWFSprite>();
        }
        if(baseLWFSprite != null) {
            startOpacity = baseLWFSprite.GetComponent<Renderer>().material.color.a;
        }

        endOpacity = iOpacity;

        isFading = true;
    }

    /// <summary>
    /// Starts at iOriginalOpacity rather than the current alpha, fades to iOpacity over
    /// iInDuration, holds for iStayDuration, fades back over iOutDuration, then removes the
    /// component.
    /// </summary>
    public void FadeObject(float iOriginalOpacity, float iOpacity, float iInDuration, float iStayDuration, float iOutDuration) {
        destroyInFadeObjectEnum = false;
        fadeTime = iInDuration;
        fadeTimer = 0.0f;
        startOpacity = iOriginalOpacity;
        endOpacity = iOpacity;
        holdTime = iStayDuration;
        fadeOutTime = iOutDuration;

        if(baseSprite == null) {
            baseSprite = gameObject.GetComponent<tk2dBaseSprite>();
        }
        if(baseText == null) {
            baseText = gameObject.GetComponent<SpriteText>();
        }
        if(baseTextMesh == null) {
            baseTextMesh = gameObject.GetComponent<tk2dTextMesh>();
        }
        if(baseLWFSprite == null) {
            baseLWFSprite = gameObject.GetComponent<LWFSprite>();
        }

        isFading = true;
    }
    /// <summary>
    /// Same sequence, starting from fully transparent.
    /// </summary>
    public void FadeObject(float iOpacity, float iInDuration, float iStayDuration, float iOutDuration) {
        FadeObject(0f, iOpacity, iInDuration, iStayDuration, iOutDuration);
    }

    private void SetNewColor(tk2dBaseSprite iBaseSprite, Color iColor) {
        if(iBaseSprite != null) {
            iBaseSprite.color = iColor;
        }
    }
    /// <summary>
    /// Unlike the other two helpers, the text mesh needs Commit after its colour changes for the
    /// change to take effect.
    /// </summary>
    private void SetNewColor(tk2dTextMesh iBaseText, Color iColor) {
        if(iBaseText != null) {
            iBaseText.color = iColor;
            iBaseText.Commit();
        }
    }
    private void SetNewColor(LWFSprite iBaseLWFSprite, Color iColor) {
        if(iBaseLWFSprite != null) {
            iBaseLWFSprite.GetComponent<Renderer>().material.color = iColor;
        }
    }

}
