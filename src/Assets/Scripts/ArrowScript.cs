using UnityEngine;
using System.Collections;

/// <summary>
/// Arrow projectile that faces its flight direction, sticks into whatever it hits, and is destroyed
/// over the network five seconds after impact.
/// </summary>
public class ArrowScript : Photon.MonoBehaviour {

    public GameObject trailParticles;
    public LayerMask layersToIgnore;
    public float damage = 10f;
    private Collider arrowCollider;

    private Rigidbody rb;

    private Vector3 velocityLocal;
    private Vector3 positionLocal;

    void Awake(){
        arrowCollider = gameObject.GetComponent<Collider>();
        rb = GetComponent<Rigidbody>();
    }

    void Update(){

        //if it's not kinematic then it is being fired
        if (rb.isKinematic == false)
        {
            
            Vector3 direction = rb.velocity.normalized;
            // this is hacky, but makes the arrow point in direction of origin, not exactly right by eyeballing
            direction = transform.position + direction;

            transform.LookAt(direction);
        }

        // These are cached every frame, even after the arrow goes kinematic, so that
        // OnPhotonSerializeView sends the values from the last Update.
        velocityLocal = rb.velocity;
        positionLocal = rb.position;

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
        if (stream.isWriting)
        {
            // The write order (velocity, then position) must match the read order below.
            stream.SendNext(velocityLocal);
            stream.SendNext(positionLocal);
        }
        else
        {
            rb.velocity = (Vector3)stream.ReceiveNext();
            rb.position = (Vector3)stream.ReceiveNext();
        }


    }

    void OnCollisionEnter(Collision col){

        //if it hits the trigger or another arrow
        if (col.gameObject.name == "Detect" || col.gameObject.tag == "Arrow")
        {
            return;
        }


        StickInAfterCollsion(col.transform);


        ArrowDestroy();

        PhotonView view = col.gameObject.GetPhotonView();

        // Hits on "SP Enemy" only stick the arrow. Damage applies only when the hit object has a
        // PhotonView owned by another client and is an NPC with NPCStats.
        if(col.gameObject.tag == "SP Enemy")
        {
        }
        else if (view != null && !view.isMine)
        {
            // turn the collider off, so the arrow no longer hits stuff
                arrowCollider.enabled = false;

                if (col.gameObject.tag == "NPC" && col.gameObject.GetComponent<NPCStats>())
                {
                    //store a variable
                    NPCStats newNPC = col.gameObject.GetComponent<NPCStats>();

                    // take away health
                    newNPC.health -= damage;
                }


        }




    }

    //Use this method after it has collided with an enemy or wall.
    //It makes the rigidBody kinematic so the arrow doesn't keep simulating it's fall
    void StickInAfterCollsion(Transform objectHit)
    {
        //make the rigidbody kinematic
        rb.isKinematic = true;

        transform.parent = objectHit;

        //turn off the trails
        trailParticles.GetComponent<ParticleSystem>().emissionRate = 0;

        //Turn off this script (the physics are handled elsewhere)
        this.enabled = false;

    }

    void ArrowDestroy()
    {
        StartCoroutine(DestroyThis());
    }

    IEnumerator DestroyThis()
    {
        // The stuck arrow stays visible for 5 seconds before every client removes it.
        yield return new WaitForSeconds(5);
        PhotonNetwork.Destroy(gameObject);
    }
}
