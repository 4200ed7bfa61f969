/*
 * Flies an arrow and makes it stick. While free, it faces along its velocity and sticks when the
 * point half a unit ahead is solid; once stuck, it counts timeToDestroy down and is destroyed at
 * zero, or when its chunk is not active.
 */
using System.Linq;
using UnityEngine;

public class BowsArrow : MonoBehaviour
{
    public float timeToDestroy;

    public float DMG;

    public Rigidbody RB;

    public VoxelPhysics physV;

    private bool stuck;
    private bool block;

    private VoxelPhysics.RaycastInfo RI;

    private void FixedUpdate()
    {
        if(!VoxelPhysics.ActiveChunk(transform.position))
        {
            Destroy(gameObject);
        }

        if (stuck)
        {
            timeToDestroy -= Time.fixedDeltaTime;

            if(timeToDestroy < 0)
            {
                Destroy(gameObject);
            }

            // Only arrows stuck in a block come loose, once the block ahead is gone, and they gain
            // 5 seconds of life while under 300.
            if(block && !VoxelPhysics.CheckPos(transform.position + transform.forward * .5f, ref RI))
            {
                UnStick();
            }
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(RB.velocity);
            if (VoxelPhysics.CheckPos(transform.position + transform.forward * .5f, ref RI))
            {
                Stick();
                block = true;
            }
        }
    }

    public void Stick()
    {
        RB.isKinematic = true;
        transform.GetComponent<BoxCollider>().enabled = false;

        stuck = true;
    }

    public void UnStick()
    {
        RB.isKinematic = false;
        transform.GetComponent<BoxCollider>().enabled = true;

        if (timeToDestroy < 300)
        {
            timeToDestroy += 5f;
        }

        stuck = false;
        block = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.TryGetComponent(out Health health) && !health.alignedWith.Contains("Player"))
        {
            health.Hit(new HitInfo(DMG, "Player"));

            Stick();

            // Parenting keeps the arrow on the hit object as it moves; block stays false, so it
            // never comes loose.
            transform.SetParent(other.transform);
        }
    }
}
