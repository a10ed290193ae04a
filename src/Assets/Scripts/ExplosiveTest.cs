/*
 * When this object collides with something, it pushes every rigidbody within 25 units away with an
 * impulse explosion. It also turns the axis of any hinge in that radius so the hinge swings away
 * from the impact point.
 */
using UnityEngine;

public class ExplosiveTest : MonoBehaviour {

	void update () {
	
	}


    void OnCollisionEnter(Collision col)
    {

        Collider[] cols = Physics.OverlapSphere(transform.position, 25f);

        foreach (var nearby in cols)
        {

            // OverlapSphere can return colliders whose objects were destroyed earlier in this
            // frame, and Unity's null check skips them.
            if (!nearby)
            {
                continue;
            }

            if (nearby.GetComponent<HingeJoint>())
            {
                Debug.Log(nearby.transform.position);

                Vector3 normal = (nearby.transform.position - transform.position);
                // Crossing world up with the offset gives a horizontal axis at right angles to the
                // direction of the blast. For example, an offset of (1,0,0) gives an axis of
                // (0,0,-1). A hinge directly above or below gives a zero vector, and normalizing a
                // zero vector leaves it zero.
                normal = Vector3.Cross(Vector3.up, normal);
                normal = Vector3.Normalize(normal);

                Debug.Log(normal);

                nearby.GetComponent<HingeJoint>().axis = normal;
                


            }

            if (nearby.GetComponent<Rigidbody>())
            {

                

                nearby.GetComponent<Rigidbody>().AddExplosionForce(30f, transform.position, 25f, -5f, ForceMode.Impulse);

            }


        }
    }


}
