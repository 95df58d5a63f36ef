/*
 * Runs a disco ball that dims the background and fires laserPrefab from its own position every 1
 * to 10 seconds. ToggleLights switches between this mode and a lit, idle mode, moving the ball up
 * or down 4 units. A one-second cooldown ignores toggles that come in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserShootingBallScript : MonoBehaviour
{
    /// <summary>
    /// Tracks disco mode. As a field of this class it hides the inherited Behaviour.enabled, so
    /// setting it does not disable the component.
    /// </summary>
    bool enabled=true;
    bool cooldown = false;

    public tk2dBaseSprite background;
    static private Color fadedColor = new Color(0.5f, 0.5f, 0.5f);

    public GameObject discoLights;
    public GameObject laserPrefab;

	// Use this for initialization
	void Start ()
	{
        GHTool.FadeTo(background.gameObject, 0.3f, 0.5f);
        // Started by name so that StopCoroutine("ShootLaserSoon") in ToggleLights can stop it.
        StartCoroutine("ShootLaserSoon", 1f);
	}

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator ShootLaserSoon(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        Instantiate(laserPrefab, transform.position, Quaternion.identity);

        // Each shot starts the next one by name, which keeps the whole chain stoppable by that
        // name.
        StartCoroutine("ShootLaserSoon", UnityEngine.Random.Range(1f, 10f));
    }

    void ToggleLights(tk2dUIItem item)
    {
        // Toggles during the one-second cooldown are dropped.
        if(cooldown)
            return;


        if(enabled)
        {   
            GHTool.FadeTo(background.gameObject, 1f, 0.5f);       
            discoLights.SetActive(false);
            StopCoroutine("ShootLaserSoon");
            enabled = false;
            GHTool.MoveBy(gameObject, Vector3.up * 4f, 0.4f);
            StartCoroutine("CooldownLightToggle");
        }
        else
        {
            GHTool.FadeTo(background.gameObject, 0.3f, 0.5f);
            discoLights.SetActive(true);
            StartCoroutine("ShootLaserSoon", UnityEngine.Random.Range(1f, 10f));
            enabled = true;
            GHTool.MoveBy(gameObject, Vector3.down * 4f, 0.4f);
            StartCoroutine("CooldownLightToggle");
        }       
    }

    IEnumerator CooldownLightToggle()
    {
        cooldown = true;
        yield return new WaitForSeconds(1f);
        cooldown = false;
    }

}
