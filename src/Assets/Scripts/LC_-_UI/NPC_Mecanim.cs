/*
 * Feeds the Animator's "Speed" parameter from the nav agent and mirrors movement over Photon. The
 * owning copy smooths its speed from the agent's actual velocity but streams the raw desired
 * speed, position and rotation. Remote copies ease toward the last received pose, and offline the
 * desired speed is used directly.
 */
using UnityEngine;

public class NPC_Mecanim : Photon.MonoBehaviour {
    private UnityEngine.NavMeshAgent navAgent;
    private Animator animator;

    public float speed;
    public bool hasLoad;
    public bool pickUp;
    public bool isCarrying;
    public bool ArcherReady;
    public bool ArcherFire;

    WaitForSeconds wait = new WaitForSeconds(0.25f);

    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;


    void Start(){
        navAgent = GetComponent<NPC_Follow>().navAgent;
        animator = GetComponent<Animator>();

        // Random.Range with two ints excludes the upper bound, so priorities fall between 0 and
        // 98.
        navAgent.avoidancePriority = Mathf.RoundToInt(Random.Range(0, 99));

        correctPlayerPos = transform.position;
        correctPlayerRot = transform.rotation;

    }

    void Update(){
        if(PhotonNetwork.connected)
        {
            if (photonView.isMine){
                // Moves a fifth of the way toward the agent's actual speed each frame, smoothing
                // the animation blend.
                speed = Mathf.Lerp(speed, navAgent.velocity.magnitude, 0.2f);
            }
            else if (photonView.viewID != 0){
                // A remote copy closes a deltaTime·5 fraction of the gap each frame; a view with
                // id 0 is left alone.
                transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
            }
        } else 
        {
            speed = navAgent.desiredVelocity.magnitude;

        }
                
        animator.SetFloat("Speed", speed);
    }

    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info){


        // The write and read orders must match: speed, then position, then rotation.
        if (stream.isWriting){
            stream.SendNext(navAgent.desiredVelocity.magnitude);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else{
            speed = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
        }
    }
}
