/*
 * Repeatedly thrusts a random spike from a random start point along -x, then pulls it back.
 */
using UnityEngine;
using System.Collections;

public class SpikeScript : MonoBehaviour 
{
    public GameObject[] spikes;
    public Transform[] startPoints;
    public float[] moveX;

	void Start () 
    {
        StartCoroutine("PlayAttackEnum");	
	}

    private IEnumerator PlayAttackEnum()
    {
        while (true)
        {
            // Spike and start point are picked independently, so the same spike can repeat. moveX
            // needs an entry for every spike index.
            int rndSpike = Random.Range(0, spikes.Length);
            int rndStartPoint = Random.Range(0, startPoints.Length);

            spikes[rndSpike].transform.position = startPoints[rndStartPoint].position;
            Vector3 moveBy = new Vector3(-moveX[rndSpike], 0f, 0f);

            GHTool.MoveBy(spikes[rndSpike], moveBy, 0.5f, 0f, EZAnimation.EASING_TYPE.ElasticOut, null, null);
            yield return new WaitForSeconds(0.5f);

            GHTool.MoveBy(spikes[rndSpike], -moveBy, 1.5f);
            // Retraction takes 1.5 of these 2.5 seconds, leaving a one-second pause before the
            // next thrust.
            yield return new WaitForSeconds(2.5f);
        }
    }

    public void OnTriggerEnter(Collider iCollider)
    {
        Debug.LogError("hello");
    }
}
