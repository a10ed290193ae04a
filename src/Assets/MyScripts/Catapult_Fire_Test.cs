/*
 * Drives the Animator's "Fire" bool from the space bar: true while it is held and false on
 * release, with Start sending the initial false.
 */
using UnityEngine;

public class Catapult_Fire_Test : MonoBehaviour
{

    private Animator anim;
    private bool fire;

	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("Fire", fire);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            fire = true;
            anim.SetBool("Fire", fire);
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            fire = false;
            anim.SetBool("Fire", fire);
        }
	}
}
