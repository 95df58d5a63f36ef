/*
 * Cross-fades two sprites back and forth forever, holding each for a random whole number of
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class ScreensScript : MonoBehaviour {

    public tk2dSprite screen1;
    public tk2dSprite screen2;

	// Use this for initialization
	void Start () 
    {
        //set sprite 1 to start at intial
        screen1.color = new Color(1, 1, 1, 1);
        // screen2 starts fully transparent, so only screen1 shows at first.
        screen2.color = new Color(1, 1, 1, 0);
        StartCoroutine(SwitchScreens());
	}
	
	IEnumerator SwitchScreens()
    {
        while (true)
        {
            // The integer overload Random.Range(15,30) excludes 30, so each hold lasts 15 to 29
            // seconds, followed by a 1-second fade.
            yield return new WaitForSeconds((float)UnityEngine.Random.Range(15,30));
            GHTool.FadeTo(screen1.gameObject, 0.0f, 1.0f);
            GHTool.FadeTo(screen2.gameObject, 1.0f, 1.0f);
            yield return new WaitForSeconds((float)UnityEngine.Random.Range(15,30));
            GHTool.FadeTo(screen1.gameObject, 1.0f, 1.0f);
            GHTool.FadeTo(screen2.gameObject, 0.0f, 1.0f);
        }
    }

}
