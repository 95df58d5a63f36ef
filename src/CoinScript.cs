/*
 * Listens for touches on the TouchableObject attached to the same GameObject, when there is one,
 * and acts only when a touch ends.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour
{
    TouchableObject toucher;

    void Start()
    {
        toucher = GetComponent<TouchableObject>();
        if(toucher)
        {
            toucher.touchEventDelegate += Touched;
        }
    }

    void Destroy()
    {
        if(toucher)
        {
            toucher.touchEventDelegate -= Touched;
        }
    }
    public void Touched(int iTouchIndex, TouchType iTouchType, Vector3 iPosition)
    {
        if (iTouchType == TouchType.Ended)
        Debug.LogError("Coin");
    }
}
