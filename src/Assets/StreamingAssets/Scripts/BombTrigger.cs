/*
 * A marker left by a delivering worker. When its own worker (myNPC) enters with its script enabled
 * and a bomb in hand, a bomb is spawned here, networked when in a room, and the worker's bomb
 * flags are cleared. The marker is then destroyed, bomb or not. Every other collider is ignored.
 */
using UnityEngine;

public class BombTrigger : MonoBehaviour
{
	private BombDeliver_Apex bombDeliverScript;
	public GameObject bombPrefab;
	public GameObject myNPC;

	void OnTriggerEnter(Collider other)
	{
		if (myNPC == null)
		{
			return;
		}

		if (other.gameObject != myNPC)
		{
			return;
		}

		if (other.gameObject.GetComponent<BombDeliver_Apex>())
		{
			bombDeliverScript = other.gameObject.GetComponent<BombDeliver_Apex>();

            if (bombDeliverScript.enabled == true)
            {
                if (bombDeliverScript.hasBomb)
                {
                    if (PhotonNetwork.inRoom)
                    {
                        PhotonNetwork.Instantiate(bombPrefab.name, this.transform.position, this.transform.rotation, 0);
                        bombDeliverScript.hasBomb = false;
                        // Cleared so the worker's next shift-click appends a waypoint instead of
                        // overwriting one.
                        bombDeliverScript.lastWasBomb = false;
                    }
                    else
                    {
                        Instantiate(bombPrefab, this.transform.position, bombDeliverScript.bombPrefab.transform.rotation);
                        bombDeliverScript.hasBomb = false;
                        bombDeliverScript.lastWasBomb = false;
                    }

                }

                Destroy(this.gameObject);
            }
        }
	}

	/// <summary>
	/// Spawns a bomb locally at the given point with no rotation.
	/// </summary>
	[PunRPC]
	public void CreateBomb(Vector3 bombPos)
	{
		Debug.Log ("Called RPC!");
		Instantiate(bombPrefab, bombPos, Quaternion.identity);
	}
}
