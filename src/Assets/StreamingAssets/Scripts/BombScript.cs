/*
 * A placed bomb that explodes after a delay. Start copies the delay, radius, force and stun from
 * the "Stats" object, records the Photon owner, and starts Explosion. Each collider inside the
 * radius takes the effect of the first category it matches: tagged units take damage, buildings
 * take heavier damage, rigidbodies get an impulse, and hinge joints are turned away from the
 * blast. Afterwards the mesh is hidden, one explosion effect is spawned and the bomb is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombScript : Photon.MonoBehaviour
{
    public float explodeDelay = 2.5f;
    public float explodeRadius = 15f;
    public float explodeForce = 20f;
    public float explodeStun = 0.5f;

    public GameObject explosionPreFab;
    public GameObject bombMesh;

    public int ownedBy = -1;

	private List<GameObject> brickParentList = new List<GameObject>();
    private List<GameObject> NPCList = new List<GameObject>();

    void Start()
    {
        GameObject gameStats = GameObject.Find("Stats");
        Stats_Manager statsScript = gameStats.GetComponent<Stats_Manager>();

		explodeDelay = statsScript.bombDelay;
		explodeRadius = statsScript.bombRadius;
		explodeForce = statsScript.bombForce;
		explodeStun = statsScript.bombStun;

        ownedBy = this.photonView.ownerId;

        StartCoroutine(Explosion(this.transform.position));
    }

    IEnumerator Explosion(Vector3 explodeLocation)
    {
        yield return new WaitForSeconds(explodeDelay);

        Collider[] colliders = Physics.OverlapSphere(explodeLocation, explodeRadius);

        foreach (Collider hit in colliders)
        {
			if (!hit)
            {
                continue;
            }

			// Colliders tagged NPC or Weapon must carry NPCStats.
			if (hit.tag == "NPC" || hit.tag == "Weapon")
			{
                // Damage falls off linearly from the nearest bound point: force 20, radius 15 and
                // distance 5 give 20 × 10 / 15 ≈ 13.3.
                float distance = (this.transform.position - hit.ClosestPointOnBounds(this.transform.position)).magnitude;

                if (distance <= explodeRadius)
                {
                    hit.gameObject.GetComponent<NPCStats>().DoDamage(explodeForce * (explodeRadius - distance) / explodeRadius);
                    hit.gameObject.GetComponent<NPCStats>().HitByExplosion();
                }               
			}
            else if (hit.GetComponent<BuildingStats>())
            {
                float distance = (this.transform.position - hit.ClosestPointOnBounds(this.transform.position)).magnitude;

                if (distance <= explodeRadius)
                {
                    // Buildings take three times the unit damage, so the same case gives 40.
                    hit.gameObject.GetComponent<BuildingStats>().HitByExplosion(explodeForce * 3 * (explodeRadius - distance) / explodeRadius);
                }
            }
            else if (hit.GetComponent<Rigidbody>())
            {
                hit.GetComponent<Rigidbody>().AddExplosionForce(explodeForce, explodeLocation, explodeRadius, 0f, ForceMode.Impulse);
                Debug.Log("Hit rigidbody");
            }
            else if (hit.GetComponent<HingeJoint>())
            {
                // Crossing up with the offset from the bomb gives a horizontal axis at right
                // angles to that line. An object due +x of the bomb gets axis (0,0,-1).
                Vector3 hingeAxis = hit.transform.position - this.transform.position;
                hingeAxis = Vector3.Cross(Vector3.up, hingeAxis);
                hingeAxis = Vector3.Normalize(hingeAxis);

                hit.GetComponent<HingeJoint>().axis = hingeAxis;
            }
        }

        bombMesh.GetComponent<Renderer>().enabled = false;

        // In a room only the owner spawns the networked effect, so one copy appears; offline it is
        // spawned locally.
        if (PhotonNetwork.inRoom)
        {
            if (photonView.isMine)
            {
                PhotonNetwork.Instantiate(explosionPreFab.name, transform.position, transform.rotation, 0);
            }

        }
        else
        {
            Instantiate(explosionPreFab, transform.position, explosionPreFab.transform.rotation);
        }

        DestoryBomb();
    }

    /// <summary>
    /// Gives each listed NPC back to its NavMeshAgent and makes its body kinematic again, then
    /// removes the bomb.
    /// </summary>
    void CleanUpNPC()
    {
        foreach (GameObject npc in NPCList)
        {
            npc.GetComponent<NavMeshAgent>().updatePosition = true;
            npc.GetComponent<NavMeshAgent>().updateRotation = true;
            npc.GetComponent<Rigidbody>().isKinematic = true;
        }

        DestoryBomb();
    }

    /// <summary>
    /// The owner in a room destroys the bomb over the network; otherwise it is destroyed locally.
    /// </summary>
    void DestoryBomb()
    {
        if (PhotonNetwork.inRoom && photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Starts Explosion centred on the given point; damage distances are still measured from this
    /// object's position.
    /// </summary>
    [PunRPC]
    void AddExplosion(Vector3 location)
    {
        Debug.Log("Bomb exploding");
        StartCoroutine("Explosion", location);
    }
}
