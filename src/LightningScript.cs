/*
 * Flashes two jagged lightning bolts together at random intervals; each bolt is drawn as a main
 * LineRenderer plus a branch. Start caches each end box's centre and half extents and each bolt's
 * start point, sizes the lines, collapses them, then starts StrickCycle. StrickCycle waits a
 * random minTimeBetween to maxTimeBetween seconds and starts Strike. Strike builds both bolts,
 * lights the background, shakes the camera and plays thunder for 0.25 seconds, then collapses the
 * bolts again. SetStrikeB mirrors SetStrikeA over the B fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningScript : MonoBehaviour 
{
    public GameObject backgroundLight;

    public float minTimeBetween = 10f;
    public float maxTimeBetween = 20f;
    public AudioClip thunderSound;

    //first 
    public LineRenderer lightningA;
    public LineRenderer branchA;
    public BoxCollider endBoxA;
    /// <summary>
    /// Main bolt vertices, kept so the branch can start from them; holds numNodes entries.
    /// </summary>
    private Vector3[] nodesA;
    private Vector3 startPointA;
    private float boxAX, boxAY;
    private Vector3 boxACenter;

    //second 
    public LineRenderer lightningB;
    public LineRenderer branchB;
    public BoxCollider endBoxB;
    private Vector3[] nodesB;
    private Vector3 startPointB;
    private float boxBX, boxBY;
    private Vector3 boxBCenter;


    /// <summary>
    /// The branch line gets numNodes - 2 vertices, which is 4 at the default of 6.
    /// </summary>
    public int numNodes = 6;
    public float rndVarX = 1f;
    public float rndVarY = 1f;

    void Start()
    {
        //First Lightning
        nodesA = new Vector3[numNodes];
        // Half extents, so the random end point can land anywhere within the box's x/y area.
        boxAX = endBoxA.bounds.size.x / 2f;
        boxAY = endBoxA.bounds.size.y / 2f;
        boxACenter = endBoxA.bounds.center;

        startPointA = lightningA.gameObject.transform.position;
        lightningA.SetVertexCount(numNodes);
        branchA.SetVertexCount(numNodes - 2);
        SetStrikeA(false);

        //Second Lightning
        nodesB = new Vector3[numNodes];
        boxBX = endBoxB.bounds.size.x / 2f;
        boxBY = endBoxB.bounds.size.y / 2f;
        boxBCenter = endBoxB.bounds.center;

        startPointB = lightningB.gameObject.transform.position;
        lightningB.SetVertexCount(numNodes);
        branchB.SetVertexCount(numNodes - 2);
        SetStrikeB(false);



        // Started by name so Destroy can stop it with the same string.
        StartCoroutine("StrickCycle");
    }

    void Update()
    {

    }

    void Destroy()
    {
        StopCoroutine("Strike");
        StopCoroutine("StrickCycle");
    }

    public IEnumerator StrickCycle()
    {
        while (true)
        {
            // The wait covers only the gap before a strike starts. Strike runs its own 0.25
            // seconds without blocking this loop.
            float rndTimeBetween = Random.Range(minTimeBetween, maxTimeBetween);

            yield return new WaitForSeconds(rndTimeBetween);

            StartCoroutine("Strike");
        }
    }

    public IEnumerator Strike()
    {
        SetStrikeA(true);
        SetStrikeB(true);
        backgroundLight.SetActive(true);

        Singleton<MainCameraScript>.instance.shakeCamera(1f, 0.2f);

        AudioController.instance.PlaySound(thunderSound, null, 1f);    

        yield return new WaitForSeconds(0.25f);

        SetStrikeA(false);
        SetStrikeB(false);
        backgroundLight.SetActive(false);
    }

    private void SetStrikeA(bool iShow)
    {
        Vector3 endPoint = Vector3.zero;

        if (iShow)
        {
            // The end point is random within the end box on x and y but keeps the z of the box
            // centre.
            endPoint = new Vector3(boxACenter.x + Random.Range(-boxAX, boxAX),
                                   boxACenter.y + Random.Range(-boxAY, boxAY),
                                   boxACenter.z);

            // This is one step of the straight path. With start (0,10,0), end (0,-2,0) and 6 nodes
            // it is (0,2,0), giving base y values 10, 8, 6, 4, 2, 0, so before jitter the last
            // node stops one step short of the end point.
            Vector3 lineVect = (startPointA - endPoint) / (float)numNodes;

            for(int t_i = 0; t_i < numNodes; ++t_i)
            {
                endPoint = startPointA - (lineVect * (float)t_i);

                endPoint.x += Random.Range(-rndVarX, rndVarX);
                endPoint.y += Random.Range(-rndVarY, rndVarY);

                nodesA[t_i] = endPoint;

                lightningA.SetPosition(t_i, endPoint);
            }

            // Branch vertex i follows main node i + 2. Vertex 0 gets no jitter, so the branch
            // stays joined to the bolt at node 2.
            for (int t_i = 0; t_i < numNodes-2; ++t_i)
            {
                endPoint = nodesA[t_i + 2];

                if (t_i != 0)
                {
                    // The other branch vertices are pushed left by 2 plus or minus rndVarX, so the
                    // branch forks off toward -x.
                    endPoint.x -= (2f + Random.Range(-rndVarX, rndVarX));
                    endPoint.y += Random.Range(-rndVarY, rndVarY);
                } 

                branchA.SetPosition(t_i, endPoint);
            }
        }
        else
        {
            // Hiding collapses every vertex onto the start point, giving zero-length lines rather
            // than disabling the renderers.
            for (int t_i = 0; t_i < numNodes; ++t_i)
            {
                endPoint = startPointA;
                
                nodesA[t_i] = endPoint;

                lightningA.SetPosition(t_i, endPoint);
            }

            for (int t_i = 0; t_i < numNodes - 2; ++t_i)
            {
                endPoint = startPointA;

                branchA.SetPosition(t_i, endPoint);
            }
        }
    }


    private void SetStrikeB(bool iShow)
    {
        Vector3 endPoint = Vector3.zero;

        if (iShow)
        {
            endPoint = new Vector3(boxBCenter.x + Random.Range(-boxBX, boxBX),
                                   boxBCenter.y + Random.Range(-boxBY, boxBY),
                                   boxBCenter.z);

            Vector3 lineVect = (startPointB - endPoint) / (float)numNodes;

            for (int t_i = 0; t_i < numNodes; ++t_i)
            {
                endPoint = startPointB - (lineVect * (float)t_i);

                endPoint.x += Random.Range(-rndVarX, rndVarX);
                endPoint.y += Random.Range(-rndVarY, rndVarY);

                nodesB[t_i] = endPoint;

                lightningB.SetPosition(t_i, endPoint);
            }

            for (int t_i = 0; t_i < numNodes - 2; ++t_i)
            {
                endPoint = nodesB[t_i + 2];

                if (t_i != 0)
                {
                    endPoint.x -= (2f + Random.Range(-rndVarX, rndVarX));
                    endPoint.y += Random.Range(-rndVarY, rndVarY);
                }

                branchB.SetPosition(t_i, endPoint);
            }
        }
        else
        {
            for (int t_i = 0; t_i < numNodes; ++t_i)
            {
                endPoint = startPointB;

                nodesB[t_i] = endPoint;

                lightningB.SetPosition(t_i, endPoint);
            }

            for (int t_i = 0; t_i < numNodes - 2; ++t_i)
            {
                endPoint = startPointB;

                branchB.SetPosition(t_i, endPoint);
            }
        }
    }
}
