using UnityEngine;

public class NPC_Animation : MonoBehaviour {

    public enum MoveState { Idle, Walk, Run }

    public Animator animator;
    
    public float speed;
    public float animSpeed;
    public float distance;

    public UnityEngine.NavMeshAgent navAgent;
    public MoveState moveState;

    bool firstFrame;

    Vector3 pos1;
    Vector3 pos2;

    void Start(){
        // reference the navAgent
        animator = GetComponent<Animator>();
        navAgent = GetComponent<UnityEngine.NavMeshAgent>();
		// This gives an integer priority from 0 to 98.
		navAgent.avoidancePriority = Mathf.RoundToInt(Random.Range(0, 99));
    }

    void Update(){

        if (navAgent.hasPath){
            moveState = MoveState.Walk;
            // The animation speed is a fixed 3 whenever a path exists, whatever the agent's actual
            // velocity.
            animSpeed = 3;
        }
        else{
            moveState = MoveState.Idle;
            animSpeed = 0;
        }

        // Always Walk forward in animal space according to the speed paramater specified in the Animator Controller
        animator.SetFloat("Speed", animSpeed);
       
        // just to display the speedf
		speed = navAgent.velocity.magnitude;

    }

    /// <summary>
    /// Root motion drives the agent: the animator's movement this frame, divided by the frame time,
    /// becomes the agent's velocity.
    /// </summary>
    void OnAnimatorMove()
    {
        if (moveState == MoveState.Walk)
        {
            // Sets the velocity of the NavMesh Agent to be the speed of the animator (ie. using the navMesh to move the character)
            navAgent.velocity = (animator.deltaPosition / Time.deltaTime);

            Quaternion newRotation = Quaternion.LookRotation(navAgent.desiredVelocity);
            // Turning is capped at angularSpeed degrees per second toward the direction the agent
            // wants to move.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, navAgent.angularSpeed * Time.deltaTime);
        }

     }
}
