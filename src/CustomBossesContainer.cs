/*
 * Groups three CustomBossesItem references set in the inspector. It has no behavior of its own.
 */
using UnityEngine;
public class CustomBossesContainer : MonoBehaviour
{
    public CustomBossesItem item1;
    public CustomBossesItem item2;
    public CustomBossesItem item3;
}
