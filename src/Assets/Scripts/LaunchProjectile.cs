/*
 * Passes Launch to the CatapultScript on this object or a parent, which spawns the aimed
 * projectile.
 */
using UnityEngine;

public class LaunchProjectile : MonoBehaviour
{
    public CatapultScript catapultScript;

    void Awake()
    {
        catapultScript = GetComponentInParent<CatapultScript>();
    }

    public void Launch()
    {
        catapultScript.FireProjectile();
        Debug.Log("Launching");

    }

}
