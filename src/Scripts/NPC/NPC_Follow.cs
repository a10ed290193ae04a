/*
 * Moves the NPC's rigidbody after a separate followGO that carries the NavMeshAgent, or after
 * another target while follow mode is on. Each physics step eases the body 10% of the way toward
 * the target, set half the agent height lower.
 */
using UnityEngine;

public class NPC_Follow : MonoBehaviour
{
    public GameObject followGO;
    public GameObject followTarget;
    public NavMeshAgent navAgent;

    private Rigidbody rb;

    Vector3 position;
    Vector3 newPosition;


    Quaternion rotation;
    Quaternion newRotation;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();

        if(followGO != null)
        {
            navAgent = followGO.GetComponent<NavMeshAgent>();
        }

        followTarget = followGO;
        newPosition = transform.position;
        newRotation = transform.rotation;
    }

    void FixedUpdate()
    {
        if (followTarget != null)
        {
            position = followTarget.transform.position;
            rotation = followTarget.transform.rotation;
        }

        // For example, a 2 unit gap closes by 0.2 units this step.
        newPosition = Vector3.Lerp(newPosition, position - new Vector3(0, navAgent.height * 0.5f, 0), 0.1f);
        // The arguments run from the target rotation toward the previous one, so the result is 90%
        // target rotation.
        newRotation = Quaternion.Lerp(rotation, newRotation, 0.1f);

        rb.MovePosition(newPosition);
        rb.MoveRotation(newRotation);
    }

    public void ToggleFollowMode(GameObject target)
    {
        if(target == null)
        {
            navAgent.Resume();
            // Warping puts the agent where the body now stands, and clearing the destination there
            // keeps it still instead of pulling the body back.
            navAgent.Warp(transform.position);
            navAgent.SetDestination(transform.position);
            followTarget = followGO;
        }
        else
        {
            navAgent.Stop();
            followTarget = target;
        }

    }

}
