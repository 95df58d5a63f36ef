/*
 * Drives the idle animations of a desk computer: Start hides the overlay sprites, sets light1
 * green and starts WaitAndDoSomething. That method waits 10 to 20 seconds, picks one of seven
 * sequences with a random roll, and starts it. Each sequence, when it finishes, starts
 * WaitAndDoSomething again, so the shown code runs only one sequence at a time. The sequences
 * share the same sprites and lights, and most of them reset light1 to green and hide what they
 * showed before handing back.
 */
using System.Collections;
using UnityEngine;

public class Stage1ScreenSaver : MonoBehaviour
{
    /// <summary>
    /// Overlay sprites that the sequences switch on and off. Start hides all four, so each sequence
    /// must activate a sprite before using it.
    /// </summary>
    public tk2dSprite joeSprite, blackSprite, screenSprite, calculatorSprite;
    public GameObject mouse;
    /// <summary>
    /// At rest, light1 is the green indicator that stays on and light2 is hidden. Sequences either
    /// recolour a light or blink it by toggling its GameObject.
    /// </summary>
    public tk2dSprite light1, light2;

    void Start()
    {
        blackSprite.gameObject.SetActive(false);
        joeSprite.gameObject.SetActive(false);
        screenSprite.gameObject.SetActive(false);
        calculatorSprite.gameObject.SetActive(false);

        light1.color = Color.green;
        light2.gameObject.SetActive(false);

        // Starts the chain. There is no other loop: every sequence keeps the chain going by
        // calling WaitAndDoSomething at its end.
        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator WaitAndDoSomething()
    {
        // The float overload of Random.Range gives a pause anywhere from 10 to 20 seconds.
        yield return new WaitForSeconds(Random.Range(10f, 20f));

        // The thresholds are cumulative, which gives about a 10% chance of the screen saver, 15%
        // each for sequences 2 to 6, and the last 15% for sequence 1. For example, a roll of 0.3
        // is past 0.25 but below 0.4, so it runs ComputerSequence3.
        float computerRand = Random.value;
        if (computerRand < 0.1f)
            StartCoroutine(DoScreenSaverSequence());
        else if (computerRand < 0.25f)
            StartCoroutine(ComputerSequence2());
        else if (computerRand < 0.4f)
            StartCoroutine(ComputerSequence3());
        else if (computerRand < 0.55f)
            StartCoroutine(ComputerSequence4());
        else if (computerRand < 0.7f)
            StartCoroutine(ComputerSequence5());
        else if (computerRand < 0.85f)
            StartCoroutine(ComputerSequence6());
        else
            StartCoroutine(ComputerSequence1());
    }

    IEnumerator ComputerSequence1()
    {
        // Waits one frame before changing anything, as sequences 2 to 6 also do.
        yield return null;

        light2.color = Color.yellow;
        // Ten on/off cycles of 0.035 s per half produce a yellow flicker of about 0.7 s.
        for (int i = 0; i < 10; i++)
        {
            light2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light2.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator ComputerSequence2()
    {
        yield return null;

        screenSprite.gameObject.SetActive(true);
        screenSprite.SetSprite("Stage1_ScreenFantasy");
        light2.color = Color.blue;

        // Twenty cycles of 0.2 s give about 4 seconds: light1 alternates cyan and yellow while
        // light2 blinks blue.
        for (int i = 0; i < 20; i++)
        {
            light2.gameObject.SetActive(true);
            light1.color = Color.cyan;
            yield return new WaitForSeconds(0.1f);

            light1.color = Color.yellow;
            light2.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
        }

        screenSprite.gameObject.SetActive(false);
        light1.color = Color.green;

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator ComputerSequence3()
    {
        yield return null;

        screenSprite.gameObject.SetActive(true);
        screenSprite.SetSprite("Stage1_ScreenFacebook");
        // light1 stays blue while the screen image shows for 5 seconds.
        light1.color = Color.blue;

        yield return new WaitForSeconds(5);

        screenSprite.gameObject.SetActive(false);
        light1.color = Color.green;

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator ComputerSequence4()
    {
        yield return null;

        screenSprite.gameObject.SetActive(true);
        screenSprite.SetSprite("Stage1_ScreenReddit");

        yield return new WaitForSeconds(5);

        // After 5 seconds the calculator appears. light2 then blinks 9 times each in green, yellow
        // and red (about 0.63 s per colour), stays red for 0.7 s, and everything is hidden in two
        // 0.7 s steps.
        calculatorSprite.gameObject.SetActive(true);
        light2.color = Color.green;
        for (int i = 0; i < 9; i++)
        {
            light2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light2.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light2.color = Color.yellow;
        for (int i = 0; i < 9; i++)
        {
            light2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light2.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light2.color = Color.red;
        for (int i = 0; i < 9; i++)
        {
            light2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light2.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light2.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        calculatorSprite.gameObject.SetActive(false);
        light2.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.7f);

        screenSprite.gameObject.SetActive(false);
        // This sequence never recolours light1; setting it green here only restores the resting
        // state.
        light1.color = Color.green;

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator ComputerSequence5()
    {
        yield return null;

        // Cycles both lights around the colour wheel. Each pass moves 255 units from one channel
        // to the next in 51 steps of 5. For example, (255,0,0) becomes (250,5,0) after one step
        // and (0,255,0) after 51 steps.
        int[] rgbColour = new int[3];
        rgbColour[0] = 255;
        rgbColour[1] = 0;
        rgbColour[2] = 0;

        light2.gameObject.SetActive(true);

        for (int i = 0; i < 3; i++)
        {
            for (int decColour = 0; decColour < 3; decColour++)
            {
                // Channel 2 hands over to channel 0, so the colour goes red, then green, then
                // blue, then back to red.
                int incColour = decColour == 2 ? 0 : decColour + 1;
                for (int i2 = 0; i2 < 255; i2 += 5)
                {
                    rgbColour[decColour] -= 5;
                    rgbColour[incColour] += 5;
                    // Divides by 255f to map the 0 to 255 channel values into Color's 0 to 1
                    // range.
                    Color lightColor = new Color(rgbColour[0] / 255f, rgbColour[1] / 255f, rgbColour[2] / 255f);
                    light1.color = lightColor;
                    light2.color = lightColor;

                    // Takes one step per frame: 3 rounds x 3 channels x 51 steps = 459 frames, so
                    // the duration depends on the frame rate.
                    yield return null;
                }
            }
        }

        light2.gameObject.SetActive(false);

        light1.color = Color.green;

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator ComputerSequence6()
    {
        yield return null;

        // Blinks light1 green, then yellow, then red, 9 times each, and holds it red. It then
        // shows the blue screen for 3 s, covers everything with black and turns light1 off for 5
        // s, and finally fades the black out over 1 s.
        light1.color = Color.green;
        for (int i = 0; i < 9; i++)
        {
            light1.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light1.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light1.color = Color.yellow;
        for (int i = 0; i < 9; i++)
        {
            light1.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light1.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light1.color = Color.red;
        for (int i = 0; i < 9; i++)
        {
            light1.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.035f);

            light1.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.035f);
        }
        light1.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        screenSprite.gameObject.SetActive(true);
        screenSprite.SetSprite("Stage1_ScreenBlueScreen");

        yield return new WaitForSeconds(3);

        screenSprite.gameObject.SetActive(false);

        blackSprite.gameObject.SetActive(true);
        light1.gameObject.SetActive(false);

        yield return new WaitForSeconds(5);

        light1.color = Color.green;
        light1.gameObject.SetActive(true);

        var fadeInTime = 1.0f;
        var fadeInTimer = fadeInTime;
        while (fadeInTimer > 0)
        {
            // The timer counts down, so the black's alpha falls from 1 toward 0. For example,
            // halfway through, 0.5 / 1.0 gives alpha 0.5. Once the timer reaches 0 or less, the
            // sprite is deactivated.
            blackSprite.color = new Color(1, 1, 1, fadeInTimer / fadeInTime);
            fadeInTimer -= Time.deltaTime;
            yield return null;
        }
        blackSprite.gameObject.SetActive(false);

        yield return new WaitForSeconds(1);

        StartCoroutine(WaitAndDoSomething());
    }

    IEnumerator DoScreenSaverSequence()
    {
        // Activates the black sprite fully transparent so it can fade in from nothing.
        blackSprite.gameObject.SetActive(true);
        blackSprite.color = new Color(1, 1, 1, 0);

        light1.color = new Color(0, 1, 0, 1);

        var fadeInTime = 2.5f;
        var fadeInTimer = 0.0f;
        // Over 2.5 s the black's alpha rises from 0 to 1 while light1's green alpha falls from 1
        // to 0. At 1.25 s both are 0.5.
        while (fadeInTimer < fadeInTime)
        {
            blackSprite.color = new Color(1, 1, 1, fadeInTimer / fadeInTime);
            light1.color = new Color(0, 1, 0, 1 - fadeInTimer / fadeInTime);
            fadeInTimer += Time.deltaTime;
            yield return null;
        }
        // Sets the exact end values, because the loop exits on the frame the timer passes 2.5.
        // light1 then turns red.
        blackSprite.color = new Color(1, 1, 1, 1);
        light1.color = new Color(1, 0, 0, 1);

        yield return new WaitForSeconds(0.5f);

        fadeInTime = 1.0f;
        fadeInTimer = fadeInTime;
        // joeSprite is shown under the opaque black, and the 1 s fade-out that follows reveals it.
        joeSprite.gameObject.SetActive(true);
        while (fadeInTimer > 0)
        {
            blackSprite.color = new Color(1, 1, 1, fadeInTimer / fadeInTime);
            fadeInTimer -= Time.deltaTime;
            yield return null;
        }
        blackSprite.gameObject.SetActive(false);

        yield return new WaitForSeconds(2.5f);

        // Saves the starting position so both wiggles move the mouse relative to it.
        var mousePos = mouse.transform.localPosition;
        fadeInTime = 0.3f;
        fadeInTimer = 0;
        while (fadeInTimer < fadeInTime)
        {
            fadeInTimer += Time.deltaTime;
            // The sine over 0 to π gives one nudge to the left and back, peaking at 0.15 units at
            // 0.15 s.
            mouse.transform.localPosition = mousePos + Mathf.Sin(fadeInTimer / fadeInTime * Mathf.PI) * 0.15f * Vector3.left;
            yield return null;
        }
        // Snaps the mouse back, because the last frame can overshoot 0.3 s and leave a small
        // offset.
        mouse.transform.localPosition = mousePos;

        joeSprite.gameObject.SetActive(false);
        light1.color = new Color(0, 1, 0, 1);

        fadeInTime = 0.7f;
        fadeInTimer = 0;
        while (fadeInTimer < fadeInTime)
        {
            fadeInTimer += Time.deltaTime;
            // The sine over 0 to 4π gives two full periods in 0.7 s: positive values move the
            // mouse left and negative values move it right.
            mouse.transform.localPosition = mousePos + Mathf.Sin(fadeInTimer / fadeInTime * Mathf.PI * 4) * 0.15f * Vector3.left;
            yield return null;
        }

        StartCoroutine(WaitAndDoSomething());
    }
}
