/*
 * Spawns weapons picked from several prefabs, by weighted chance or in turn, and reuses finished
 * instances through a queue per prefab. CreateWeapon enforces the active-count limit, then takes a
 * recycled instance or instantiates a new one and hooks its RecycleObject callback to refill the
 * queue. It then initialises, customises and registers the weapon. OnDestroy empties the queues so
 * the pooled objects go too.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MultiPrefabWeaponManager : WeaponManager 
{
    public GameObject[] weaponPrefabs;
    public float[] dropRates;
    /// <summary>
    /// At level 0, a nonzero value limits the choices to indices below it; at higher levels, every
    /// prefab can drop.
    /// </summary>
    public int upgradedOnlyIndexStart = 0; // Drop only from this index if NOT upgraded

    protected int currentIndex = 0;
    public bool randomizeOrder = true;

    /// <summary>
    /// Keyed by prefab with GHComparers.GameObjectComparer. A queue appears only after a prefab
    /// that has a RecycleObject is instantiated.
    /// </summary>
    protected Dictionary<GameObject, Queue<RecycleObject>> allRecycleQueues = new Dictionary<GameObject, Queue<RecycleObject>>(GHComparers.GameObjectComparer);
    
    public override WeaponScript CreateWeapon (Vector3 spawnPos, Quaternion rotation)
    {
        // Destroy oldest weapon if we exceed limit
        if(maximumCount[weaponLevel] >= 0 && allActiveWeapons.Count >= maximumCount[weaponLevel])
        {
            // A negative limit means there is no cap. At the cap, either nothing is made or the
            // oldest active weapon is destroyed to make room.
            if(maxCountPreventsCreation)
            {
                return null;
            }
            else if(allActiveWeapons[0] != null)
            {
                allActiveWeapons[0].DestroyWeapon();
            }
        }
        
        GameObject weaponPrefab = GetPrefab();
        
        GameObject weaponGO = null;
        WeaponScript weaponScript = null;

        // Look in our recycle bins.
        if(weaponPrefab != null && allRecycleQueues.ContainsKey(weaponPrefab) && allRecycleQueues[weaponPrefab].Count > 0)
        {
            var recycle = allRecycleQueues[weaponPrefab].Dequeue();
            if(recycle != null)
            {
                // A dequeued entry that is null falls through to a fresh instantiation.
                weaponGO = recycle.Get(spawnPos, rotation);
            }
        }

        if(weaponGO == null && weaponPrefab != null)
        {
            weaponGO = Instantiate(weaponPrefab, spawnPos, rotation) as GameObject;            
            if(weaponGO != null)
            {
                var recycleObj = weaponGO.GetComponent<RecycleObject>();
                if(recycleObj != null)
                {
                    if(!allRecycleQueues.ContainsKey(weaponPrefab))
                    {
                        allRecycleQueues[weaponPrefab] = new Queue<RecycleObject>();
                    }

                    // When recycled, the instance goes back into its prefab's queue. Once the
                    // manager is destroyed, the instance is destroyed instead, because OnDestroy
                    // no longer drains the queues.
                    recycleObj.Init(new System.Action<RecycleObject>(recycledObj =>
                    { 
                        // If we're destroyed, get outta here            
                        if(!isDestroyed && allRecycleQueues[weaponPrefab] != null)
                        {
                            allRecycleQueues[weaponPrefab].Enqueue(recycleObj);
                        }
                        else
                        {
                            Destroy(recycledObj.gameObject);
                        }
                    }));                    
                }
            }
            else
            {
                Debug.LogError("Unable to instantiate <" + weaponPrefab + ">");
            }
        }

        if(weaponGO != null)
        {
            weaponScript = weaponGO.GetComponent<WeaponScript>();
            if(weaponScript != null)
            {
                weaponScript.InitWeapon(weaponLevel);     
                weaponScript.ApplyCustomization(currentCustomization);
                
                // The handler is subscribed every time, whether the instance is new or recycled.
                weaponScript.destroyWeaponDelegate += WeaponDestroyHandler;                
                
                allActiveWeapons.Add(weaponScript);

                Singleton<WeaponController>.instance.RegisterWeapon(weaponGO);
            }
            else
            {
                Debug.LogError("Unable to find WeaponScript in <" + weaponGO +">");
            }
        }
                
        return weaponScript;
    }

    protected virtual GameObject GetPrefab()
    {
        if(weaponPrefabs == null || weaponPrefabs.Length == 0)
        {
            return null;
        }

        GameObject chosenPrefab = null;
        
        // For example, with 5 prefabs and upgradedOnlyIndexStart 2, level 0 allows only indices 0
        // and 1, while level 1 allows all 5.
        int maxIndexSearch = (upgradedOnlyIndexStart != 0 && weaponLevel == 0) ? upgradedOnlyIndexStart : weaponPrefabs.Length;

        if(randomizeOrder)
        {
            int chosenIndex = -1;
            if(dropRates == null || dropRates.Length == 0)
            {
                chosenIndex = Random.Range(0, maxIndexSearch);
            }            
            else
            {
                // A weighted pick over the allowed range. With rates {1, 3, 6} and a pick of 4.5,
                // index 0 ends at 1, index 1 at 4 and index 2 at 10, so index 2 is chosen.
                float totalChance = dropRates.Take(maxIndexSearch).Sum();
                float randomPick = Random.Range(0, totalChance);
                var total = 0f;
                for(int i = 0; i < dropRates.Length && i < weaponPrefabs.Length; i++)
                {
                    if(randomPick < dropRates[i] + total)
                    {
                        chosenIndex = i;
                        break;
                    }
                    else
                    {
                        total += dropRates[i];
                    }
                }
            }

            // Stays −1 if the loop found nothing, which gives a null prefab.
            if(chosenIndex >= 0)
            {
                chosenPrefab = weaponPrefabs[chosenIndex];
            }
        }
        else
        {
            // In-turn mode cycles through 0, 1, …, maxIndexSearch − 1 and wraps.
            chosenPrefab = weaponPrefabs[currentIndex];
            currentIndex++;
            currentIndex %= maxIndexSearch;
        }


        return chosenPrefab;
    }

    protected override void OnDestroy ()
    {
        // Guarded by isDestroyed so the queues are drained only once.
        if(!isDestroyed)
        {
            foreach(var queue in allRecycleQueues.Values)
            {
                while(queue.Count > 0)
                {
                    var recycle = queue.Dequeue();
                    if(recycle != null)
                    {
                        Destroy(recycle.gameObject);
                    }
                }
            }
        }

        base.OnDestroy ();
    }
}
