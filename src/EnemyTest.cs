/*
 * Drives one enemy. Each physics step it removes itself outside active chunks, wanders or chases
 * the player, then moves toward a destination with CharacterController after clipping the step
 * against voxels. Wander picks random nearby points until the player is within sight, Follow keeps
 * the destination on the target until it is at least maxFollow away, and touching a collider deals
 * damage on a cooldown. A Health component on the same object feeds the health bar and disables
 * the enemy on death.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EnemyTest : MonoBehaviour
{
    public Vector3[] directions = { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };

    public float ATKSpeed;
    private float maxATKSpeed;

    public float speed;
    public float sight;
    public float maxFollow;

    public Transform lookingFor;
    public Transform target;

    public CharacterController CC;

    public float timeTillMoveToSet;
    public float timeTillMove;

    private Vector3 destination;

    public bool activeChunk;

    #region ObjectReferences
    [Header("Object references")]
    public Slider healthBar;
    public TMP_Text healthText;
    public VoxelPhysics physV;

    private Health health;
    #endregion

    private void Start()
    {
        physV.CalculateBounds();

        health = gameObject.GetComponent<Health>();

        healthBar.maxValue = health.startingValue;
        healthBar.value = health.startingValue;
        healthText.text = ((int)health.startingValue).ToString() + "/" + ((int)health.startingValue).ToString();

        health.HealthChanged += (HealthChangeInfo info) =>
        {
            healthBar.value = health.value;
            healthText.text = ((int)health.value).ToString() + "/" + ((int)health.startingValue).ToString();
        };

        health.Died += (DeathInfo info) =>
        {
            gameObject.SetActive(false);
        };

        // ATKSpeed becomes a countdown: the inspector value is kept as the cooldown length, and
        // the count starts at zero so the first touch hits at once.
        maxATKSpeed = ATKSpeed;
        ATKSpeed = 0f;

        lookingFor = PlayerController.current.transform;
    }

    private void FixedUpdate()
    {
        if (!VoxelPhysics.ActiveChunk(transform.position))
        {
            Destroy(gameObject);
        }

        Wander();
        Follow();
        Attack();

        ATKSpeed -= Time.fixedDeltaTime;

        // Within 1.5 units of the destination the enemy stands still, which also ends each 5-unit
        // wander step.
        if ((destination - transform.position).magnitude < 1.5f)
        {
            return;
        }

        Vector3 vel = Velocity();

        CC.Move(vel);

        transform.rotation = Quaternion.LookRotation(new Vector3(vel.x, 0, vel.z), Vector3.up);
    }

    private Vector3 Velocity()
    {
        var velocity = Vector3.Normalize(destination - transform.position) * speed * Time.fixedDeltaTime;

        float adjustDistance;
        // Each axis is tested against voxels on the face index paired with its sign, and when
        // CheckDirection reports contact the axis is replaced by the adjusted distance it returns.
        if (velocity.x > 0 && physV.CheckDirection(5, velocity.x, out adjustDistance))
        {
            velocity.x = adjustDistance;
        }
        else if (velocity.x < 0 && physV.CheckDirection(4, velocity.x, out adjustDistance))
        {
            velocity.x = adjustDistance;
        }
        if (velocity.y > 0 && physV.CheckDirection(2, velocity.y, out adjustDistance))
        {
            velocity.y = adjustDistance;
        }
        else if (velocity.y < 0 && physV.CheckDirection(3, velocity.y, out adjustDistance))
        {
            velocity.y = adjustDistance;
        }
        if (velocity.z > 0 && physV.CheckDirection(1, velocity.z, out adjustDistance))
        {
            velocity.z = adjustDistance;
        }
        else if (velocity.z < 0 && physV.CheckDirection(0, velocity.z, out adjustDistance))
        {
            velocity.z = adjustDistance;
        }

        return velocity;
    }

    private void Wander()
    {
        if (target != null)
        {
            return;
        }

        timeTillMove -= Time.fixedDeltaTime;

        if (timeTillMove <= 0)
        {
            timeTillMove = timeTillMoveToSet;

            // Half the draws (0 to 3) choose a new point 5 units away along one axis; draws 4 to 7
            // keep the old destination, so the enemy sometimes idles.
            var dirIndex = UnityEngine.Random.Range(0, 8);

            if (dirIndex < 4)
            {
                destination = directions[dirIndex] * 5f + transform.position;
            }
        }

        if(Vector3.Distance(transform.position, lookingFor.position) <= sight)
        {
            target = lookingFor;
        }
    }

    private void Follow()
    {
        if (Vector3.Distance(transform.position, lookingFor.position) >= maxFollow)
        {
            target = null;
        }
        
        if (target == null)
        {
            return;
        }

        destination = target.position;
    }

    private void Attack()
    {

    }

    private void OnTriggerStay(Collider other)
    {
        if(ATKSpeed <= 0f)
        {
            // The hit reaches any overlapped object's Hit method; Health ignores it when its
            // alignedWith lists Enemy.
            other.gameObject.SendMessage("Hit", new HitInfo(2, "Enemy"));
            ATKSpeed = maxATKSpeed;
        }
    }
}
