using UnityEngine;

public class AddForcePrefab : MonoBehaviour
{
    public float explodeRadius = 3.0f;
    public float explodeForce = 10.0f;

    void Awake()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, explodeRadius);

        foreach (Collider col in cols)
        {
            if(col.GetComponent<HingeJoint>())
            {
                 //hj can be used to keep it in the right orientation - so they fork up and down, yes this works :D
                Vector3 hj = col.transform.position - transform.position; 

                // Horizontal axis perpendicular to the blast direction, so hinged pieces swing up
                // and down away from the centre. A piece straight above the centre gives a zero
                // axis.
                hj = Vector3.Cross(Vector3.up, hj);

                hj = Vector3.Normalize(hj);

                col.GetComponent<HingeJoint>().axis = hj;
            }

            if (col.GetComponent<Rigidbody>())
            {
                 // Runs once in Awake, so each body gets a single impulse with no upward lift.
                 col.GetComponent<Rigidbody>().AddExplosionForce(explodeForce, transform.position, explodeRadius, 0f, ForceMode.Impulse);
            }
        }
    }
}
