/*
 * Colours every sprite in objectsToChange with one shared colour: a given one, or a random colour
 * on Start and whenever no colour is passed.
 */
using System;
using UnityEngine;


public class ColourChangingScript : MonoBehaviour
{
	public tk2dBaseSprite[] objectsToChange;

	// Use this for initialization
	void Start ()
	{
		SwapColours();
	}

	// Update is called once per frame
	void Update () {}

	public void SwapColours()
	{
		SwapColours(Color.clear);
	}

	public void SwapColours(Color newColor)
	{
		Color color = newColor;
		// Color.clear means "pick at random", so a fully transparent tint can never be applied.
		if(color == Color.clear)
			color = new Color(UnityEngine.Random.Range(0f,1f), UnityEngine.Random.Range(0f,1f), UnityEngine.Random.Range(0f,1f));
		
		for(int i=0; i<objectsToChange.Length; i++)
			objectsToChange[i].color = color;
	}
}
