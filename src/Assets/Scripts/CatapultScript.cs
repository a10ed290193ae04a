/*
 * Runs a siege weapon that queues ground targets from right-clicks while it is selected. It aims
 * at the first queued target by solving the launch angle for a fixed speed, then fires through an
 * animation. AddTargets fills targetLocations and shows a marker for each target, reusing marker
 * objects from a pool. Update calls AnimateShot while the weapon is loaded and canFire is set;
 * canFire is set when a reload NPC reaches the weapon in OnTriggerEnter. AnimateShot stores
 * velocityVector and drives the animator. FireProjectile, which LaunchProjectile.Launch calls,
 * spawns the projectile with that velocity on the owning client. Velocity and accuracy come from
 * Stats_Manager in Awake and again whenever its update event fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CatapultScript : MonoBehaviour {

    //CONTROLS THE CATAPULT ACTIONS

    private bool IsLoaded = false;
    

    /// <summary>
    /// Set by OnTriggerEnter when a living reload NPC reaches a loaded weapon; cleared once a shot
    /// enters its Firing state.
    /// </summary>
    public bool canFire = false;

    public GameObject loadingPoint;
    public GameObject launchLocation;
    public GameObject loadedAmmoGO;
    public GameObject projectilePrefab;

    public GameObject targetMarkerPrefab;
    private Weapon_Move moveScript;

    public GameObject target;
    private ClickToSelect clickToSelect;
    public bool continuousFire;
    public bool loft;

    //RPC Variables
    private Vector3 velocityVector;

    //Variables for clicktoTarget
    RaycastHit hit;
    Ray ray;

    //Gun Anim vars
    public Animator anim;
    /// <summary>
    /// Debounce flag: ClearTargets and ToggleContinFire ignore calls until the Waiting coroutine
    /// clears it 0.1 seconds later.
    /// </summary>
    private bool waiting;


	public delegate void Catapult();
	public static event Catapult catapultFired;
	/// <summary>
	/// Both are static, so the event is raised only once across all catapults until something
	/// resets hasFired.
	/// </summary>
	public static bool hasFired = false;

    public class Marker
    {
        public GameObject marker;
        public Projector projector;
    }

    public struct Targets
    {
        public Vector3 position;
        public bool loft;
    }

    /// <summary>
    /// Marker pool: a hidden marker is reused before a new one is instantiated.
    /// </summary>
    public List<Marker> targetMarkerList = new List<Marker>();
    public List<Targets> targetLocations = new List<Targets>();

    //Stats
    public float velocity = 20;
    /// <summary>
    /// Each component of the aim direction is multiplied by a random value between 1 and accuracy,
    /// so a value of 1 gives no spread.
    /// </summary>
    public float accuracy = 1;

    //Initialize
    void Awake()
    {
        clickToSelect = GetComponent<ClickToSelect>();
        if (tag == "Weapon")
        {
            moveScript = GetComponent<Weapon_Move>();
        }
        // Assigning through the property also hides loadedAmmoGO, so that object must be set in
        // the inspector.
        isLoaded = false;

        if (anim == null)
            anim = GetComponent<Animator>();

        anim.SetBool("Fire", false);


        // If a Stats object exists, its values replace the inspector's velocity and accuracy.
        if (GameObject.Find("Stats"))
        {

            var statsObject = GameObject.Find("Stats");

            var statsManager = statsObject.GetComponent<Stats_Manager>();
            velocity = statsManager.catVelocity;
            accuracy = statsManager.catAccuracy;
        }
        // A target assigned in the inspector starts the queue with a lofted shot.
        if (target != null)
        {
            Targets temp;
            temp.position = target.transform.position;
            temp.loft = true;
            targetLocations.Add(temp);
        }


    }

    public bool isLoaded
    {
        get
        {
            return IsLoaded;
        }
        set
        {
            if (value)
            {
                loadedAmmoGO.SetActive(true);

            }
            else
            {
                loadedAmmoGO.SetActive(false);
            }
            IsLoaded = value;
        }
    }

    private bool selected
    {
        get
        {
            return clickToSelect.selected;
        }

    }

    private void OnEnable()
    {
        //subscribe to events
        Stats_Manager.siegeStatsUpdate += new Stats_Manager.seigeStats(UpdateStats);
    }

    private void OnDisable()
    {
        //unsubscribe from events
        Stats_Manager.siegeStatsUpdate -= new Stats_Manager.seigeStats(UpdateStats);
    }

    void Update()
    {
        if (selected)
        {
            // moveScript is only assigned for the Weapon tag, and the || check skips it for other
            // tags. A weapon takes orders only while it is neither moving nor waiting.
            if (tag != "Weapon" || (!moveScript.moving && !moveScript.waiting))
            {
                AddTargets();
            }
            ToggleMarkerProjectors(true);

        }
        else
        {
            ToggleMarkerProjectors(false);
        }
        

		// This runs every frame while the conditions hold, because AnimateShot needs several
		// frames to get the animator from Idle to Firing.
		if (targetLocations.Count > 0 && isLoaded && canFire) {
			AnimateShot (targetLocations [0]);
		} 
    }


    //Create a projectile and make it travel
    public void FireProjectile()
    {

        // Only the owner spawns the projectile. When connected it uses a network spawn; otherwise
        // it spawns a local one.
        if (gameObject.GetComponent<PhotonView>().isMine)
        {
            //Fire the projectile
            GameObject newProjectile;
            if (PhotonNetwork.connected)
            {
                newProjectile = PhotonNetwork.Instantiate(projectilePrefab.name, launchLocation.transform.position, Quaternion.identity, 0);
            }
            else
            {
                newProjectile = Instantiate(projectilePrefab, launchLocation.transform.position, Quaternion.identity) as GameObject;
            }

            // The projectile is spawned with the identity rotation and then turned to match the
            // launch point.
            newProjectile.transform.rotation = launchLocation.transform.rotation;
            newProjectile.GetComponent<Rigidbody>().isKinematic = false;
            newProjectile.GetComponent<Rigidbody>().velocity = velocityVector;
        }
		if (catapultFired != null && !hasFired) {
			catapultFired();
			hasFired = true;
		}

    }
    //Calculate
    void AnimateShot(Targets target)
    {
        // Only yaw changes: the target's height is replaced with the catapult's own.
        Vector3 horTarget = new Vector3(target.position.x, transform.position.y, target.position.z);
        transform.LookAt(horTarget);

        // x is the horizontal distance and y the height of the target relative to the launch
        // point, not the catapult's base.
        Vector2 distances = DistanceToLauncher(target);
        //Adjust for the rotation of the object
        float eulaAng = transform.rotation.eulerAngles.y;

        //Calculate the velocity vector that the projectile will travel in
        Vector3 tempVector = CalculateVector(distances.x, distances.y, velocity);
        // A zero vector means no angle reaches the target. The target stays at the head of the
        // queue and is tried again every frame.
        if (tempVector == new Vector3(0, 0, 0))
        {
            return;
        }
        // The solution is built in a frame where +z is forward, then rotated by the catapult's yaw
        // into world space.
        tempVector = Quaternion.AngleAxis(eulaAng, Vector3.up) * tempVector;
        //Calculate the velocity vector
        velocityVector = tempVector * this.velocity;

        // A shot takes two phases. In Idle the Fire flag is raised; once the animator reports
        // Firing, the flag is cleared, the queue advances and the weapon is unloaded. The
        // projectile itself is spawned separately by FireProjectile using velocityVector.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
            anim.SetBool("Fire", true);
        }
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Firing"))
        {
            anim.SetBool("Fire", false);
            if (continuousFire)
            {
                // In continuous fire the used target moves to the back of the queue, so the weapon
                // cycles through its targets.
                targetLocations.Add(targetLocations[0]);
                targetLocations.RemoveAt(0);

            }
            else
            {
                targetLocations.RemoveAt(0);
            }
            isLoaded = false;
            canFire = false;
        }
    }

    Vector2 DistanceToLauncher(Targets target)
    {

        Vector3 tempcatPos = target.position - launchLocation.transform.position;
        Vector2 distances;
        float height = Vector3.Dot(tempcatPos, Vector3.up);
        float hDist = Mathf.Sqrt(Mathf.Pow(tempcatPos.x, 2) + Mathf.Pow(tempcatPos.z, 2));
        distances = new Vector2(hDist, height);
        return distances;
    }

    //Calculate The velocity vector
    Vector3 CalculateVector(float xDist, float yDist, float velocity)
    {
        // The angle is solved with the catapult's loft field.
        float theta = CalculateAngle(xDist, yDist, velocity, loft);
        if (Single.IsNaN(theta))
        {
            Debug.Log("Can't Hit Target");
            return new Vector3(0, 0, 0);
        }
        // (0, tan θ, 1) rises at angle θ along forward; for θ = 45° it normalizes to about (0,
        // 0.707, 0.707).
        Vector3 vectorComp = new Vector3(0, Mathf.Tan(theta), 1);
        // The three components are scaled independently before normalizing, so the spread changes
        // both elevation and direction.
        vectorComp = new Vector3(vectorComp.x * UnityEngine.Random.Range(1, this.accuracy), vectorComp.y * UnityEngine.Random.Range(1, this.accuracy), vectorComp.z * UnityEngine.Random.Range(1, this.accuracy));
        vectorComp = Vector3.Normalize(vectorComp);
        return vectorComp;
    }

    float CalculateAngle(float xDist, float yDist, float velocity, bool loft)
    {
        float g = -Physics.gravity.y;
        // This uses tanθ = (v² ± √(v⁴ − g(g·x² + 2·y·v²))) / (g·x). A negative root makes Sqrt
        // return NaN, meaning the target is out of range. Example: v = 20, g = 9.81, x = 40, y = 0
        // gives a root of about 6022, tan values of about 1.217 and 0.822, and angles of about
        // 50.6° and 39.4°.
        float root = Mathf.Pow(velocity, 4f) - g * (g * Mathf.Pow(xDist, 2f) + 2 * yDist * Mathf.Pow(velocity, 2f));
        float tan1 = ((Mathf.Pow(velocity, 2f) + Mathf.Sqrt(root))) / (g * xDist);
        float tan2 = ((Mathf.Pow(velocity, 2f) - Mathf.Sqrt(root))) / (g * xDist);
        float optAngle1 = Mathf.Atan(tan1);
        float optAngle2 = Mathf.Atan(tan2);

        //Use the larger of the angles for lofting, the smaller for aimed shots
        float theta;
        if (loft)
        {
            theta = Mathf.Max(optAngle1, optAngle2);
        }
        else
        {
            theta = Mathf.Min(optAngle1, optAngle2);
        }
        return theta;

    }
    #region Targeting Management

    void AddTargets()
    {
        if (tag == "Weapon" && moveScript.moving)
        {
            return;
        }
        // Targets come from the release of the right mouse button, raycast against any collider.
        // The hit point is raised by 0.1 so the marker sits just above the surface.
        if (Input.GetMouseButtonUp(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            //check if a Unit is selected and ray hits ground
            if (Physics.Raycast(ray, out hit))
            {
                float offsetHeight = hit.point.y + 0.1f;
                hit.point = new Vector3(hit.point.x, offsetHeight, hit.point.z);
                Targets temp;
                //Check if shift held to add target to queue
                temp = new Targets();
                // With Shift held the target is appended to the queue; otherwise the queue and all
                // markers are cleared first.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    temp.position = hit.point;
                    temp.loft = loft;
                    targetLocations.Add(temp);
                    PlaceTargetMarker(hit.point);
                }
                else
                {
                    temp.position = hit.point;
                    temp.loft = loft;
                    targetLocations.Clear();
                    RemoveTargetMarker(null, true);
                    targetLocations.Add(temp);
                    PlaceTargetMarker(hit.point);
                }

            }
        }
    }
    public void ClearTargets()
    {
        // Debounced: repeated calls within 0.1 seconds of each other have no effect.
        if (!waiting)
        {
            targetLocations.Clear();
            RemoveTargetMarker(null, true);
            waiting = true;
            StartCoroutine("Waiting");
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "NPC")
        {
            // The code assumes every NPC has a WeaponsReloadJobScript; only one whose job points
            // at this weapon marks its arrival.
            WeaponsReloadJobScript weaponsJobScript = other.gameObject.GetComponent<WeaponsReloadJobScript>();
            if (weaponsJobScript.enabled)
            {
                if (weaponsJobScript.weaponGO == gameObject)
                {
                    weaponsJobScript.atWeapon = true;
                    if (isLoaded && !other.gameObject.GetComponent<NPCStats>().dead)
                    {
                        canFire = true;
                    }
                    else
                    {
                        canFire = false;
                    }
                }
            }
        }

    }

	public void ToggleContinFire()
	{
		if (!waiting) {
			continuousFire = !continuousFire;
			waiting = true;
			StartCoroutine ("Waiting");
		}
	}

    //RPC Calls
    [PunRPC]
    public void CreateProjectile(Vector3 velVector)
    {
        //Turn off is Loaded
        isLoaded = false;
        // RPC path: clears the loaded state and spawns a local, non-networked projectile with the
        // sender's velocity.
        canFire = false;
        Debug.Log("Making Projectile");
        //Fire the projectile
        GameObject newProjectile = Instantiate(projectilePrefab, launchLocation.transform.position, Quaternion.identity) as GameObject;
        newProjectile.transform.rotation = launchLocation.transform.rotation;
        newProjectile.GetComponent<Rigidbody>().isKinematic = false;
        newProjectile.GetComponent<Rigidbody>().velocity = velVector;
        Debug.Log("RPC Velocity : " + velVector);

    }
    #endregion

    IEnumerator Waiting()
    {
        // Releases the debounce flag after 0.1 seconds.
        yield return new WaitForSeconds(.1f);
        waiting = false;
        yield return null;
    }

    void PlaceTargetMarker(Vector3 pos)
    {
        bool added = false;
        // The first inactive marker is moved and reactivated; if none is free, a new one joins the
        // pool.
        foreach (Marker item in targetMarkerList)
        {
            if (!item.marker.GetActive())
            {
                item.marker.transform.position = pos;
                item.marker.SetActive(true);
                added = true;
                break;
            }
        }
        if (!added)
        {
            AddTargetMarker(pos);
        }
    }

    void AddTargetMarker(Vector3 pos)
    {
        var targetMarker = (GameObject)Instantiate(targetMarkerPrefab, pos, Quaternion.identity);
        Marker newMarker = new Marker();
        newMarker.marker = targetMarker;
        newMarker.projector = targetMarker.GetComponentInChildren<Projector>();
        targetMarkerList.Add(newMarker);
    }

    void RemoveTargetMarker(GameObject marker, bool all)
    {
        // With all set, every pooled marker is hidden and the marker argument is ignored.
        if (all)
        {
            foreach (Marker item in targetMarkerList)
            {
                item.marker.SetActive(false);
            }
        }
        else if (marker != null)
        {
            marker.SetActive(false);
        }
    }

    void ToggleMarkerProjectors(bool isOn)
    {
        // Marker projectors are only visible while the catapult is selected.
        foreach (Marker item in targetMarkerList)
        {
            item.projector.enabled = isOn;
        }
    }

    /////////////////////////
    // STATS
    //////////////////////////
    
    void UpdateStats()
    {
        // Event handler: reads fresh values from the Stats_Manager singleton instead of searching
        // for the Stats object again.
        velocity = Stats_Manager.singleton.catVelocity;
        accuracy = Stats_Manager.singleton.catAccuracy;
    }
}
