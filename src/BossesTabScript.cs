/*
 * Tab tied to a boss customization category that can show or hide its glow object, if one is
 * assigned.
 */
using UnityEngine;
public class BossesTabScript : MonoBehaviour
{
    public BossCustomizationCategory category;
    public GameObject glow;

    void Awake()
    {
    }
    
    void Start()
    {
    }

    public void SetGlow(bool iShow)
    {
        if (glow)
            glow.SetActive(iShow);
    }
    
}
