/*
 * Makes a stool hop away from a weapon that detonates within 12 units along x; the closer the
 * weapon, the harder the push.
 */
using UnityEngine;

public class Stage1Stool : DetonatableObject
{
    private float maxJumpDistance = 12f;

    /// <summary>
    /// This empty override replaces the base Awake, so the base setup does not run for stools.
    /// </summary>
    protected override void Awake()
    {
    }

    public override void Detonate(WeaponScript detonater)
    {
        var jumpDistance = detonater.gameObject.transform.position.x - transform.position.x;
        // Gives the push strength as 12 minus the distance. For example, a weapon 4 units to the
        // right gives 8, which is then negated so the stool is pushed left.
        var jumpDirection = maxJumpDistance - Mathf.Abs(jumpDistance);
        if (jumpDirection <= 0)
        {
            return;
        }
        else if (jumpDistance < 0)
        {
            JumpPosition(jumpDirection);
        }
        else
        {
            JumpPosition(-jumpDirection);
        }
    }

    private void JumpPosition(float jumpDistance)
    {
        // Scales the push by 30 along (1, 0.5) and makes y positive so the stool always hops
        // upward. For example, -8 gives (-240, 120, 0).
        var jumpForce = 30 * jumpDistance * new Vector3(1, 0.5f, 0);
        if (jumpForce.y < 0)
        {
            jumpForce.y = -jumpForce.y;
        }
        gameObject.GetComponent<Rigidbody>().AddForce(jumpForce, ForceMode.Acceleration);
    }
}
