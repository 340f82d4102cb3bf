/*
 * Each frame the tower keeps its current target or else picks the nearest collider in range on the
 * targeting layers. It then turns the platform toward that target about the vertical axis and
 * spins the gear to match. Once it is aimed within half a degree, it runs Fire. Fire clears both
 * flags, launches a bullet partway through the arm animation, and gives back turning and then
 * firing after set delays.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour
{
    public Animation catapultPivotAnim;
    public Animation armPivotAnim;
    public Animation crankAnim;
    public Transform platformTransform;
    public Transform gearTransform;
    public Transform launchPointTransform;
    public GameObject bulletPrefab;
    public LayerMask targetingLayerMask;

    private GameObject currentTarget;
    private float targetingRange;
    private bool turningAllowed;
    private bool firingAllowed;
    private float turnspeed; //Generally 1.1

    // Use this for initialization
    void Awake()
    {
        firingAllowed = true;
        turningAllowed = true;
        currentTarget = null;
        targetingRange = 100f;
        turnspeed = 1.1f;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Once chosen, a target is kept until it is destroyed; nearer enemies do not replace it.
        if (currentTarget == null)
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, targetingRange, targetingLayerMask);

            // Squared distances skip square roots, and starting at range squared means only
            // colliders within range can win.
            float minDist = targetingRange * targetingRange;

            foreach (Collider col in hitColliders)
            {
                Vector3 targetPosition = col.transform.position;
                float dist = Vector3.SqrMagnitude(targetPosition - this.transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    currentTarget = col.gameObject;
                }
            }
        }

        if (currentTarget != null)
        {
            Vector3 targetPosition = currentTarget.transform.position;
            Vector3 heading = targetPosition - platformTransform.position;
            // Zeroing y means only the horizontal angle counts.
            heading.y = 0;

            float angle = Vector3.Angle(platformTransform.forward, heading);

            // The flag stops a new Fire coroutine from starting on every frame while one is still
            // running.
            if (angle <= .5f)
            {
                if (firingAllowed)
                {
                    StartCoroutine("Fire");
                }
            }
            else if (turningAllowed)
            {
                // A negative dot product with the platform's right vector puts the target on the
                // left.
                float direction = Vector3.Dot(platformTransform.right, targetPosition - transform.position);

                // For example, turnspeed 1.1 at a deltaTime of 0.02 spins the gear about 2.5
                // degrees.
                float angleChange = turnspeed * 2 * Time.deltaTime * Mathf.Rad2Deg;

                bool left = direction < 0f;
                if (left)
                {
                    angleChange = -angleChange;
                }
                gearTransform.Rotate(0, 0, angleChange);
                 
                // The same example allows 0.022 radians, about 1.26 degrees, of platform turn per
                // frame, capped at one radian on long frames.
                float maxRadiansDelta = Mathf.Min((turnspeed * Time.deltaTime), 1f);
                Vector3 nextForward = Vector3.RotateTowards(platformTransform.forward, heading, maxRadiansDelta, 0f);
                platformTransform.rotation = Quaternion.LookRotation(nextForward);
            }
        }
    }

    IEnumerator Fire()
    {
        firingAllowed = false;
        turningAllowed = false;
        armPivotAnim.Stop();
        armPivotAnim.Play("ArmPivot", PlayMode.StopAll);

        // The bullet spawns this long after the arm swing starts.
        yield return new WaitForSeconds(0.0835f);

        Vector3 pos = launchPointTransform.position;
        Quaternion rot = launchPointTransform.rotation;

        GameObject bullet = Instantiate(bulletPrefab, pos, rot);

        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        // The bullet prefab needs a Rigidbody.
        rb.AddForce(bullet.transform.forward * 120.0f);

        catapultPivotAnim.Play("CatapultPivot", PlayMode.StopAll);
        yield return new WaitForSeconds(0.25f);
        crankAnim.Stop();
        crankAnim.Play("CrankTurn", PlayMode.StopAll);
        yield return new WaitForSeconds(0.4f);
        // Turning resumes 0.7335 seconds after firing began, and firing resumes at 1.6335 seconds.
        turningAllowed = true;
        yield return new WaitForSeconds(0.9f);
        firingAllowed = true;
    }
}
