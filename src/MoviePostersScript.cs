/*
 * Keeps two columns of posters scrolling upward in a loop. Start lays each array out as a column
 * spaced by its height difference. Every 15 seconds ScrollPosters runs ScrollUp on both arrays.
 * ScrollUp moves every poster up one slot over scrollTime, waits, then takes the highest poster
 * and drops it three slots down so it rejoins the bottom. Worked example for posters1 with three
 * posters: they start at 1.4, -1.3 and -4.0, move to 4.1, 1.4 and -1.3, and the top one drops by
 * 8.1 back to -4.0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoviePostersScript : MonoBehaviour {

    public GameObject[] posters1;
    public GameObject[] posters2;

    private float finalPosterHeight1 = 1.4f;
    private float heightDifference1 = 2.7f;
    private float finalPosterHeight2 = 1.44f;
    private float heightDifference2 = 3.0f;

    private float scrollTime = 4.0f;

    void Start () 
    {
        // The loop waits 15 seconds before its first scroll, so the layout from InitializePosters
        // is in place before any move begins.
        StartCoroutine(ScrollPosters());
        InitializePosters();
	}

    void InitializePosters()
    {
        int numPosters = posters1.Length;

        for (int i = 0; i < numPosters; ++i)
        {
            Vector3 tempPos = posters1[i].transform.localPosition;
            tempPos.y = finalPosterHeight1 - (i * heightDifference1); //first poster is at 0
            // Index 0 gets the most negative z, so it draws in front of the rest.
            tempPos.z = (numPosters - i) * -0.01f; //make sure they are all in front
            posters1[i].transform.localPosition = tempPos;
        }

        for (int i = 0; i < numPosters; ++i)
        {
            Vector3 tempPos = posters2[i].transform.localPosition;
            tempPos.y = finalPosterHeight2 - (i * heightDifference2);
            tempPos.z = (numPosters - i) * -0.01f;
            posters2[i].transform.localPosition = tempPos;
        }
    }

    IEnumerator ScrollPosters()
    {
        while(true)
        {
            // Both columns are scrolled together and share the same scrollTime.
            yield return new WaitForSeconds(15.0f);
            StartCoroutine(ScrollUp(posters1, heightDifference1, finalPosterHeight1));
            StartCoroutine(ScrollUp(posters2, heightDifference2, finalPosterHeight2));
        }
    }

    public IEnumerator ScrollUp(GameObject[] scrollPoster, float heightDifference, float finalPosterHeight)
    {
        if (scrollPoster != null)
        {
            //All posters ascend
            int numPosters = scrollPoster.Length;

            //Find poster thats at the top
            int topPoster = -1;

            // Because topHeight starts at 0, only a poster at y >= 0 can be picked as the top one.
            float topHeight = 0.0f;

            for (int i = 0; i < numPosters; ++i)
            {
                Vector3 tempPos = scrollPoster[i].transform.localPosition;
                tempPos.y += heightDifference;
                // Each scroll moves every poster 0.01 further forward in z. The recycled poster is
                // reset to z 0 afterward.
                tempPos.z -= 0.01f;
                GHTool.MoveTo(scrollPoster[i], tempPos, scrollTime);
            }
			
			// This waits as long as the moves were given, so the positions read next are the ones
			// after the scroll.
			yield return new WaitForSeconds(scrollTime);

            for (int i = 0; i < numPosters; ++i)
            {
                Vector3 tempPos = scrollPoster[i].transform.localPosition;
                if (tempPos.y >= topHeight)
                {
                    topPoster = i;
                    topHeight = tempPos.y;
                }
            }

            //Shoot the last poster back to the bottom
            Vector3 tempBottomPos = scrollPoster[topPoster].transform.localPosition;
            tempBottomPos.y-= (3.0f * heightDifference);
			// Other posters keep negative z, so z 0 places the recycled poster behind them.
			tempBottomPos.z = 0f;
            scrollPoster[topPoster].transform.localPosition = tempBottomPos;
        }
    }
}
