/*
 * Drifts the object right by Speed units each frame, wrapping it to x -12 once it passes 12.
 */
using UnityEngine;

public class Stage20Clouds : MonoBehaviour
{
    public float Speed = 0.005f;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Moves a fixed step per frame, so the drift speed depends on the frame rate.
        transform.position += new Vector3(Speed, 0, 0);
        if (transform.position.x > 12)
        {
            transform.position = new Vector3(-12, transform.position.y, transform.position.z);
        }
    }
}
