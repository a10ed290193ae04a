/*
 * Makes a networked projectile explode once when its trigger touches an object with one of a fixed
 * set of tags. The owner's copy then tells every client by RPC to apply the blast locally. Update
 * caches the rigidbody's velocity and position, which OnPhotonSerializeView sends from the owner
 * and applies on the receiving copies. The blast damages tagged buildings and NPCs by an amount
 * that falls off linearly with distance and pushes bricks with a physics impulse. It then
 * schedules the projectile's removal after destroyTime, detaching its trail first.
 */
using UnityEngine;

public class AmmoScript : Photon.MonoBehaviour {

    public float explodeRadius = 5;
    public float explodeForce = 10;
    public float liftFactor = -2f;
    public GameObject explosionPrefab;
    public GameObject conTrail;
    public float destroyTime;

    private int ownedBy = -1;
    private bool exploded = false;
    public bool useExplosion;
    private Rigidbody rb;

    Vector3 velocityLocal;
    Vector3 positionLocal;

    void Awake()
    {
        // Copies this client doesn't own turn off their sphere trigger and follow the owner's
        // streamed position instead.
        if (!photonView.isMine)
        {
            transform.GetComponent<SphereCollider>().enabled = false;
        }
        ownedBy = photonView.ownerId;
        rb = gameObject.GetComponent<Rigidbody>();

        // Only an object named exactly Ammo_1 gets a random spin. The int overload of Random.Range
        // excludes its maximum, so each axis gets a whole number from 0 to 4.
        if (gameObject.name == "Ammo_1")
        {
            rb.angularVelocity = new Vector3(Random.Range(0, 5), Random.Range(0, 5), Random.Range(0, 5));
        }
    }

    void Update()
    {
        // These cached values are what OnPhotonSerializeView writes when this client is the
        // sender.
        velocityLocal = rb.velocity;
        positionLocal = rb.position;

        if (gameObject.tag == "Ballista Ammo")
        {
            // The bolt faces a point one unit ahead along its velocity, so it points the way it is
            // flying.
            Vector3 targetPos = transform.position + rb.velocity.normalized;
            transform.LookAt(targetPos);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // On a copy this client doesn't own, hits on networked objects are ignored.
        if (!this.photonView.isMine && col.transform.GetComponent<PhotonView>())
        {
            return;
        }
        // The exploded flag makes the blast fire at most once, even if the trigger keeps touching
        // other tagged colliders.
        if (!exploded && (col.tag == "Brick" || col.tag == "Tree" || col.tag == "Terrain" || col.tag == "NPC" || col.tag == "Flag" || col.tag == "WareHouse" || col.tag == "Mine" || col.tag == "Ammo Depot" || col.tag == "BombDepot" || col.tag == "Fletcher" || col.tag == "Weapon" || col.tag == "WorkShop"))
        {
            Vector3 explodePos = transform.position;

            //Instantiate explosionPrefab if set
            if (explosionPrefab != null)
            {
                ParticleExplosion();
            }
            exploded = true;

            if (useExplosion)
            {
                // PhotonTargets.All includes the sender, so Explosion runs on every client at the
                // position where the owner's copy hit.
                GetComponent<PhotonView>().RPC("AddExplosion", PhotonTargets.All, explodePos);
            }
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(velocityLocal);
            stream.SendNext(positionLocal);
        }
        else
        {
            // Values must be read in the order they were written: velocity first, then position.
            rb.velocity = (Vector3)stream.ReceiveNext();
            rb.position = (Vector3)stream.ReceiveNext();
        }
    }

    void ParticleExplosion()
    {

        // Inside a room the effect is spawned over the network so every client sees it; offline it
        // is only spawned locally.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.Instantiate(explosionPrefab.name, transform.position, transform.rotation, 0);
        }
        else
        {
            Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation);
        }

    }

    void Explosion(Vector3 explodePosition)
    {
        //get nearby objects
        Collider[] surroundingObjects = Physics.OverlapSphere(explodePosition, explodeRadius);
        foreach (Collider obj in surroundingObjects)
        {
            if (obj.tag == "WareHouse" || obj.tag == "Mine" || obj.tag == "Ammo Depot" || obj.tag == "BombDepot" || obj.tag == "Fletcher" || obj.tag == "WorkShop")
            {
                if (obj.gameObject.GetComponent<BuildingStats>() != false)
                {
                    // Distance is measured from this object's current position. OverlapSphere can
                    // return colliders whose centres lie outside the radius, so clamping keeps the
                    // damage at zero or above. With the defaults (force 10, radius 5), a building
                    // 2 units away takes 10*(5-2)/5 = 6.
                    float dist = (transform.position - obj.transform.position).magnitude;
                    if (dist > explodeRadius)
                    {
                        dist = explodeRadius;
                    }
                    obj.gameObject.GetComponent<BuildingStats>().HitByExplosion(explodeForce * (explodeRadius - dist) / explodeRadius);
                }
            }
            else if (obj.tag == "NPC" || obj.tag == "Weapon")
            {
                Debug.Log("Hit" + obj.tag);
                float dist = (transform.position - obj.transform.position).magnitude;
                // Unlike buildings, NPCs and weapons whose centres are beyond the radius are
                // skipped rather than clamped.
                if (dist <= explodeRadius)
                {
                    obj.gameObject.GetComponent<NPCStats>().HitByExplosion();
                    obj.gameObject.GetComponent<NPCStats>().DoDamage(explodeForce * (explodeRadius - dist) / explodeRadius);
                }
            }
            else if (obj.tag == "Brick")
            {
                obj.GetComponent<Rigidbody>().AddExplosionForce(explodeForce, explodePosition, explodeRadius, liftFactor, ForceMode.Impulse);
            }
        }
        // Each client that runs the RPC schedules its own Destroy after destroyTime.
        Invoke("DestroyAmmo", destroyTime);

    }

    void DestroyAmmo()
    {

        if (conTrail != null)
        {
            // The trail is unparented before Destroy so it outlives the projectile. Its emission
            // stops and it is given 6 as its cleanup time.
            conTrail.transform.parent = null;
            conTrail.gameObject.GetComponent<ParticleCleanUp>().CleanUpTime = 6;
            conTrail.gameObject.GetComponent<ParticleSystem>().enableEmission = false;
        }
        Destroy(gameObject);
    }

    [PunRPC]
    void AddExplosion(Vector3 location)
    {
        Explosion(location);
    }
}
