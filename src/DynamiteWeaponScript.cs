/*
 * Runs a grenade made of a chain of firecrackers that explode one at a time from the end of the
 * list, followed by the dynamite body itself. A LineRenderer fuse is redrawn each frame through
 * the fuse attachment points, ending at a sparkle object that slides toward the next firecracker
 * as its timer runs down. InitWeapon schedules the first DoExplosion, and each DoExplosion
 * schedules the next until no firecrackers remain, when the final blast destroys the weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamiteWeaponScript : GrenadeWeaponScript
{
    public List<GameObject> firecrackers;
    public LineRenderer fuse;
    public GameObject sparklesGO;
    public Transform[] fuseAttachments;
    private float initialExplosionTime = 2.5f;
    private float nextTime;
    private float nextTimer;
    private Vector3 sparkleOffset;
    
    protected override void Awake ()
    {
        base.Awake();
        nextTime = initialExplosionTime;
        nextTimer = nextTime;
        // fuseAttachments needs firecrackers.Count + 1 entries; the sparkle's offset from the last
        // attachment is the distance it travels before the first blast.
        sparkleOffset = sparklesGO.transform.position - (fuseAttachments[firecrackers.Count].position);
        
        fuse.SetPosition(0, fuseAttachments[0].transform.position);
        for(int i=0;i<firecrackers.Count;i++)
        {
            fuse.SetPosition((i+1), fuseAttachments[i+1].transform.position);
        }
        nextTimer -= Time.deltaTime;
        // The sparkle slides toward the last attachment as nextTimer/nextTime falls from 1 to 0;
        // halfway through a 2.5 s countdown it sits halfway along sparkleOffset.
        sparklesGO.transform.position = fuseAttachments[firecrackers.Count].position + (nextTimer /  nextTime * sparkleOffset);
        // The last fuse point follows the sparkle, nudged 0.1 along +z.
        fuse.SetPosition(firecrackers.Count + 1, sparklesGO.transform.position + (0.1f * Vector3.forward));
    }
    
    protected override void Update ()
    {
        base.Update();
        
        fuse.SetPosition(0, fuseAttachments[0].transform.position);
        for(int i=0;i<firecrackers.Count;i++)
        {
            fuse.SetPosition((i+1), fuseAttachments[i+1].transform.position);
        }
        nextTimer -= Time.deltaTime;
        sparklesGO.transform.position = fuseAttachments[firecrackers.Count].position + (nextTimer /  nextTime * sparkleOffset);
        fuse.SetPosition(firecrackers.Count + 1, sparklesGO.transform.position + (0.1f * Vector3.forward));
    }
    
    public override void InitWeapon(int weaponLevel)
    {
        base.InitWeapon(weaponLevel);
        // Cancelling first keeps a repeated InitWeapon from stacking two scheduled explosions.
        CancelInvoke("DoExplosion");

        Invoke("DoExplosion", initialExplosionTime);
        
        if(randomTorqueOnCreationMax != 0)
        {
            Rigidbody weaponBody = GetComponent<Rigidbody>();
            if(weaponBody != null)
            {
                weaponBody.AddTorque(0,0,Random.Range(-randomTorqueOnCreationMax, randomTorqueOnCreationMax));
            }
        }
    }
    
    public override GameObject DoExplosion ()
    {
        // Clears any pending scheduled call, since DoExplosion may also be called directly.
        CancelInvoke("DoExplosion");
        
        if(firecrackers.Count > 0)
        {
            GameObject currentFireCracker = firecrackers[firecrackers.Count-1];
            GameObject prefab = grenadeExplosionPrefabs[weaponLevel];
            GameObject explosionPrefab = DoExplosion(prefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, currentFireCracker.transform.position, explosionDamagesBoss);
            
            // Computed before the list shrinks: the sparkle restarts one segment past the removed
            // attachment and slides back to the new last attachment, reaching it when
            // explosionTime runs out.
            sparkleOffset = 2 * (fuseAttachments[firecrackers.Count].position - fuseAttachments[firecrackers.Count-1].position);
            // One fuse point fewer now that the last firecracker is gone, keeping Count + 2 points
            // after the removal.
            fuse.SetVertexCount(firecrackers.Count + 1);
            GameObject.Destroy(currentFireCracker);
            Invoke("DoExplosion", explosionTime);
            firecrackers.RemoveAt(firecrackers.Count-1);
            nextTime = explosionTime;
            nextTimer = nextTime;
            return explosionPrefab;
        }
        else
        {
            // Last Explosion
            GameObject prefab = grenadeExplosionPrefabs[weaponLevel];
            // With no firecrackers left the body itself explodes and is destroyed by the
            // explosion.
            destroyOnExplosion = true;
            return DoExplosion(prefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, transform.position, explosionDamagesBoss);
        }
    }
    
    protected override void OnDestroy()
    {
        // Firecrackers that never exploded are destroyed along with the dynamite.
        foreach(GameObject go in firecrackers)
        {
            if(go != null)
            {
                GameObject.Destroy(go);
            }
        }
        base.OnDestroy();
    }
}
