/*
 * Runs an archer unit as a per-frame state machine. While the unit is selected, Update reads
 * right-clicks and then switches among guard, moving, patrol and attack. The choice depends on the
 * waypoint list, the patrol flag and the enemy list pulled from an Enemy_Detection child. In
 * attack it picks the nearest enemy, turns to face it, halts the nav agent and sets animator
 * flags. The shot runs through FireArrow, which predicts the target's position, solves a launch
 * angle under gravity and spawns an arrow with that velocity, while a reload coroutine gates the
 * next shot through the reloaded flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Archer_Job : BaseUnit {

    public delegate void ArcherJob();
    /// <summary>
    /// Raised by StartJob after the archer is sent to its pickup point; the null check there means
    /// nothing is raised when no handler is subscribed.
    /// </summary>
    public static event ArcherJob archerJobAdded;

    private SphereCollider detectBubble;
    public float dectectionRadius = 40f;

    public GameObject arrowPrefab;

    public GameObject launchLocation;
    public float arrowVelocity = 30f;
    public float accuracy = 1f;

    public Animator bowAnim;
    public GameObject bowGO;
    public GameObject quiverGO;

    public Animator NPCAnim;
    public GameObject arrow;

    public Vector3 shootLocation;

    public float reloadTime = 2f;

    /// <summary>
    /// Cleared by FireArrow and set again by Reload after reloadTime seconds; FireAtEnemy only
    /// raises the fire animation while it is true.
    /// </summary>
    private bool reloaded = true;

    private GameObject nearestFletcher;
    private Vector3 arrowPickUp;
    
    public bool archerReady;
    private bool fire;

    private GameObject closestEnemy;

    /// <summary>
    /// Launch velocity built by AnimateShot and applied by FireProjectile; when AnimateShot finds
    /// no firing solution this keeps the previous shot's value.
    /// </summary>
    private Vector3 velocityVector = new Vector3();

    private NPC_Carry carryScript;
    private NPC_Mecanim npcMecanim;

    private Vector3 destination;

    Vector3 destin;

    private Enemy_Detection detectScript;
    /// <summary>
    /// After CheckForEnemy runs with a cached detector this holds the same list object as
    /// detectScript.targetList, not a copy.
    /// </summary>
    List<GameObject> enemyUnits = new List<GameObject>();


    public enum ArcherState{
        startjob,
        guard,
        moving,
        patrol,
        attack
    }

    public ArcherState archerState;
    /// <summary>
    /// Components are fetched here because OnEnable, which Unity runs right after Awake on an
    /// active object, already needs carryScript.
    /// </summary>
    private void Awake()
    {
        // get the scripts
        selectScript = GetComponent<ClickToSelect>();
        navAgent = GetComponent<NPC_Follow>().navAgent;
        NPCAnim = GetComponent<Animator>();
        carryScript = GetComponent<NPC_Carry>();
        npcMecanim = GetComponent<NPC_Mecanim>();
        
    }


    /// <summary>
    /// Requires a child named "Detect" carrying a SphereCollider; without one detectBubble stays
    /// null and setting its radius throws. The bow and quiver are shown each time the job is
    /// enabled.
    /// </summary>
    void OnEnable(){
        foreach (Transform child in transform)
        {
            if (child.name == "Detect")
            {
                detectBubble = child.GetComponent<SphereCollider>();
			break;
            }
        }
        detectBubble.radius = dectectionRadius;

        carryScript.PickUpLoad("bow");
    }

    void OnDisable(){
        // Because enemyUnits may be the detector's own list, clearing it also empties
        // detectScript.targetList.
        enemyUnits.Clear();

        carryScript.DropLoad();
    }
    
    /// <summary>
    /// On the first call only the detector is looked up, so the enemy list refreshes from the
    /// second call onward.
    /// </summary>
    void CheckForEnemy()
    {
        if (detectScript != null)
        {
            enemyUnits = detectScript.targetList;
        }
        else
        {
            detectScript = GetComponentInChildren<Enemy_Detection>();
        }
    }

    void Update()
    {
        // Awake may have read a null agent from NPC_Follow, so it is fetched again each frame
        // until it is set.
        if (navAgent == null)
        {
            navAgent = GetComponent<NPC_Follow>().navAgent;
        }
        destin = navAgent.destination;

        
            if(selectScript.selected)
            {
                GetMovePoints();
                SetPatrol();

            }
            ToggleMarkers();

        
        // Each branch does its work first and then picks the next state, so a change of state
        // takes effect on the following frame.
        switch (archerState)
        {
            case ArcherState.guard:

                CheckForEnemy();

                // Guard priority: a plain move order wins, then a patrol route of at least two
                // waypoints, then attacking when the detector reports enemies.
                if (waypoints.Count >= 1 && !patrol)
                {
                    archerState = ArcherState.moving;
                }
                else if (patrol && waypoints.Count > 1)
                {
                    archerState = ArcherState.patrol;

                }
                else if (enemyUnits.Count != 0)
                {
                    archerState = ArcherState.attack;

                }
                else
                    archerState = ArcherState.guard;

                break;

            // when in move state, move waypoint to waypoint, once waypoints is empty, move to guard mode
            case ArcherState.moving:

                MoveToNextPoint();

                if (waypoints.Count >= 1 && !patrol)
                {
                    archerState = ArcherState.moving;
                }
                else if (patrol)
                {
                    archerState = ArcherState.patrol;
                }
                else
                {
                    archerState = ArcherState.guard;
                }

                break;

            // when in patrol, check for enemy, move to next waypoint, if there is no more waypoints, go back to guard mode
            case ArcherState.patrol:

                //check for enemy
                CheckForEnemy();

                CheckForEnemy();
                MoveToNextPoint();

                // Patrol drops to guard when the flag is cleared or fewer than two waypoints
                // remain; it switches to attack only while the route is still valid.
                if (!patrol || waypoints.Count <= 1){
                    archerState = ArcherState.guard;
                }
                else if (waypoints.Count >= 1 && !patrol){
                    archerState = ArcherState.moving;
                }
                else if (enemyUnits.Count != 0){
                    archerState = ArcherState.attack;
                }



                break;

           case ArcherState.attack:
                CheckForEnemy();
                GetNearestEnemy();
                FireAtEnemy();

                // Leaving attack: back to patrol once no enemies remain on a patrol, to moving as
                // soon as a move order exists even with enemies present, otherwise to guard when
                // the list empties.
                if (patrol && enemyUnits.Count == 0)
                {
                    archerState = ArcherState.patrol;
                }
                else if (waypoints.Count >= 1 && !patrol)
                {
                    archerState = ArcherState.moving;

                }
		        else if (enemyUnits.Count == 0)
                {
                    archerState = ArcherState.guard;

                }


            
                // Called after the transition, so on the frame the archer leaves attack it resumes
                // the agent and clears "Archer Ready"; while still attacking it holds the agent
                // and faces the target.
                CheckIsReady();

                break;
            default:
                archerState = ArcherState.guard;
                break;


        }
        
    }

    /// <summary>
    /// The caller must pass an object with a Fletcher_Building whose arrowPickUp is set; the archer
    /// is queued to walk to that pickup and is marked not ready.
    /// </summary>
    public void StartJob(GameObject fletcher)
    {
        nearestFletcher = fletcher;
        arrowPickUp = fletcher.GetComponent<Fletcher_Building>().arrowPickUp.transform.position;

        //Set start up Values
        archerReady = false;

        //Set pickup destination to starting target
        destination = arrowPickUp;
        AddWaypoint(arrowPickUp);
        archerState = ArcherState.moving;

        if (archerJobAdded != null) {
            archerJobAdded();
        }

    }

    // This method returns true when unit reaches destination
    bool CheckIfAtDestination(Vector3 _nextPos)
    {

        // Returns true once the agent's remaining path is shorter than its stopping distance.
        if (navAgent.remainingDistance < navAgent.stoppingDistance)
        {
            return true;
        }

        return false;
    }

    void GetNewLocation()
    {
        if (!selectScript.selected){
            return;
        }

        //a ray is startint from the mouse position. cast it straight forward unless physics hits it
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        

        // Only hits on terrainLayer count, so right-clicks on objects outside that layer are
        // ignored here.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, terrainLayer))
        {

            if (Input.GetMouseButtonDown(1))
            {

                if (destination != hit.point)
                {

                    destination = hit.point;
                    // set the navAgent destination
                    navAgent.SetDestination(destination);

                    

                    //Store the new point to shoot for
                    shootLocation = destination;

                }

            }

        }

        
    }

    public void GetMovePoints()
    {
        if (!selectScript.selected)
        {
            return;
        }


        //a ray is startint from the mouse position. cast it straight forward unless physics hits it
        if (Input.GetMouseButtonDown(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, terrainLayer))
            {
                // A click on an existing waypoint is ignored. Holding either Shift hands the point
                // to GroupMoveManager on top of the current route; without Shift the route and its
                // markers are cleared first, so the new point replaces it.
                if (!waypoints.Contains(hit.point)){

                    //if your holding a modifier. go formation
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)){
                        GroupMoveManager.singleton.RequestUnitMovement(this, hit.point, GroupPattern.rectangular);
                    }
                    else{
                        waypoints.Clear();
                        ClearMarkers();
                        GroupMoveManager.singleton.RequestUnitMovement(this, hit.point, GroupPattern.rectangular);
                    }
                }
            }

        }
    }

    void SetFirePosition()
    {
        if (!selectScript.selected)
        {
            return;
        }

        //a ray is startint from the mouse position. cast it straight forward unless physics hits it
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        

        // GetMouseButton is true every frame the button is held, so the destination follows the
        // cursor while dragging; the inequality stops the same point from being re-issued.
        if (Input.GetMouseButton(1) && Physics.Raycast(ray, out hit, Mathf.Infinity, terrainLayer) && navAgent.destination != hit.point)
        {

            //Need to reset archers ready to shoot boolean
            archerReady = false;

            //Set Destination for significant pickups
            destination = hit.point;

            //Store the new point to shoot for
            shootLocation = hit.point;

            // set the navAgent destination
            navAgent.SetDestination(hit.point);

            navAgent.Resume();
            

        }

    }

    void FireAtEnemy()
    {
        // The fire animation plays only while an enemy is chosen and the reload has finished.
        if (closestEnemy != null && reloaded)
        {
            //pullback the bow, fire the bow
            NPCAnim.SetBool("ArcherFire", true);

        }
        else
        {
            NPCAnim.SetBool("ArcherFire", false);

        }
    }

    void CheckIsReady()
    {
        if (archerState != ArcherState.attack)
        {
            NPCAnim.SetBool("Archer Ready", false);

            navAgent.Resume();
        }
        else
        {
            NPCAnim.SetBool("Archer Ready", true);

            navAgent.Stop();

            if (closestEnemy != null)
            {
                transform.LookAt(closestEnemy.transform.position);
            }
        }

        
    }

    void MoveToDestination()
    {
        if (navAgent.destination != destination)
        {
            navAgent.SetDestination(destination);
        }
    }

    /// <summary>
    /// Zero enemies clears the target and one is taken directly. Otherwise a linear scan keeps the
    /// closest, and because the comparison is strict the earliest of equally distant enemies wins.
    /// </summary>
    void GetNearestEnemy()
    {

        if (enemyUnits.Count == 0)
        {
            closestEnemy = null;
            return;
        }

        if (enemyUnits.Count == 1)
        {
            closestEnemy = enemyUnits[0];
            return;
        }

        else
        {
            float dist = Mathf.Infinity;
            for (int i = 0; i < enemyUnits.Count; i++)
            {
                float tempDist = GetDistance(enemyUnits[i]);
                if (tempDist < dist)
                {
                    dist = tempDist;
                    closestEnemy = enemyUnits[i];
                }
            }
        }
    }

    void SetReadyToFire()
    {
        NPCAnim.SetBool("Archer Ready", true);
        archerReady = true;
    }

    float GetDistance(GameObject obj)
    {
        float dist = Mathf.Infinity;

       

        dist = (obj.transform.position - transform.position).magnitude;
        return dist;
    }

    IEnumerator Reload()
    {
        yield return new WaitForSeconds(reloadTime);
        // ready to fire again
        reloaded = true;
        yield return null;
    }

    /// <summary>
    /// Online the arrow is created through PhotonNetwork.Instantiate, which loads the prefab by
    /// name, so arrowPrefab.name must match a networked resource; offline it is a local copy.
    /// Kinematic is switched off so the physics engine moves it with the assigned velocity.
    /// </summary>
    void FireProjectile()
    {
        Debug.Log("Launching Projectile");
        GameObject pooledProjectile;
        if (PhotonNetwork.connected){
        pooledProjectile = PhotonNetwork.Instantiate(arrowPrefab.name, launchLocation.transform.position, Quaternion.identity, 0);
        } else 
        {
            pooledProjectile = Instantiate(arrowPrefab, launchLocation.transform.position, Quaternion.identity) as GameObject;
        }
        pooledProjectile.transform.rotation = launchLocation.transform.rotation;
        pooledProjectile.GetComponent<Rigidbody>().isKinematic = false;


        pooledProjectile.GetComponent<Rigidbody>().velocity = velocityVector;
    }

    void AnimateShot(Vector3 target)
    {
        Vector2 distance;
        // Flattening the target to the archer's own height makes LookAt turn only about the
        // vertical axis, so the yaw read next is the aim bearing.
        Vector3 targetLocation = new Vector3(target.x, transform.position.y, target.z);
        transform.LookAt(targetLocation);
        distance = DistanceToLauncher(target);

        //Get the angle that player is facing
        float angle = transform.rotation.eulerAngles.y;

        // The result is (0, tanθ, 1) normalised in the archer's frame, then rotated by the bearing
        // and scaled by arrowVelocity. For θ ≈ 0.2256 rad this is (0, 0.2237, 0.9747), and ×30
        // gives about (0, 6.71, 29.24) before the rotation.
        Vector3 calculatedVector = CalculateVector(distance.x, distance.y, arrowVelocity);
        //If there is no solution, return
        if (calculatedVector == new Vector3(0, 0, 0))
        {
            return;
        }
        calculatedVector = Quaternion.AngleAxis(angle, Vector3.up) * calculatedVector;
        velocityVector = (calculatedVector * (arrowVelocity));



    }

    float TimeToImpact(Vector3 target)
    {
        

        float xDist;
        float b;
        float c;
        float angle;
        float time;

        // Uses the full 3D distance and the flat-ground low-angle formula θ = asin(g·d/v²)/2, then
        // t = d/(v·cosθ). Example with g = 9.81, v = 30, d = 40: asin(0.436)/2 ≈ 0.2256 rad, cos ≈
        // 0.975, so t ≈ 40/29.24 ≈ 1.37 s.
        xDist = (target - launchLocation.transform.position).magnitude;
        //Calculate Angle
        Vector3 accel = Physics.gravity;
        c = -accel.y;
        b = Mathf.Asin((c * xDist) / (Mathf.Pow(arrowVelocity, 2))) / 2;
        angle = b;


        //Calculate Time
        time = xDist / (arrowVelocity * Mathf.Cos(angle));

        return time;
    }

    Vector3 PredictPosition(GameObject target, float time)
    {
        // The target must have an NPC_Follow with a nav agent. Its current velocity is
        // extrapolated linearly over the flight time, and one unit of height is added so the aim
        // point sits above the target's root.
        Vector3 targetVelocity = target.GetComponent<NPC_Follow>().navAgent.velocity;

        Vector3 unitVelocity = targetVelocity.normalized;

        Vector3 predictPos = target.transform.position + targetVelocity * time + new Vector3(0, 1, 0);

        return predictPos;
    }

    Vector2 DistanceToLauncher(Vector3 target)
    {
        // Splits the offset from the launch point into horizontal ground distance (x) and height
        // (y); for example an offset of (30, 5, 40) gives (50, 5).
        Vector3 targetPoint = target - launchLocation.transform.position;
        Vector2 distanceVector;
        float yDist = Vector3.Dot(targetPoint, Vector3.up);
        float xDist = Mathf.Sqrt(Mathf.Pow(targetPoint.x, 2) + Mathf.Pow(targetPoint.z, 2));
        distanceVector = new Vector2(xDist, yDist);
        return distanceVector;
    }

    Vector3 CalculateVector(float xDist, float yDist, float velocity)
    {
        float zAngle;
        zAngle = CalculateAngle(xDist, yDist, velocity, false);
        if (float.IsNaN(zAngle))
        {
            return new Vector3(0, 0, 0);
        }
        Vector3 calculatedVector;
        calculatedVector = new Vector3(0, Mathf.Tan(zAngle), 1);
        // Each component is scaled by a random factor between 1 and accuracy; with the default
        // accuracy of 1 every factor is 1 and the shot has no spread.
        calculatedVector = new Vector3(calculatedVector.x * Random.Range(1, accuracy),
            calculatedVector.y * Random.Range(1, accuracy),
            calculatedVector.z * Random.Range(1, accuracy));
        calculatedVector = Vector3.Normalize(calculatedVector);
        return calculatedVector;
    }

    float CalculateAngle(float xDist, float yDist, float velocity, bool loft)
    {
        //Acceleration
        Vector3 accel;
        float a, b, c, d;
        accel = Physics.gravity;
        a = -accel.y;
        float angle1;
        float angle2;
        // Solves tanθ = (v² ± √(v⁴ − g(g·x² + 2·y·v²)))/(g·x) for the two angles that reach (x,
        // y). A negative discriminant makes Sqrt return NaN, which CalculateVector treats as no
        // solution; with y = 0 that happens beyond x = v²/g, about 91.7 for v = 30.
        b = Mathf.Pow(velocity, 4) - (a * ((a * Mathf.Pow(xDist, 2)) + 2 * yDist * Mathf.Pow(velocity, 2)));
        c = (Mathf.Pow(velocity, 2) + Mathf.Sqrt(b)) / (a * xDist);
        d = (Mathf.Pow(velocity, 2) - Mathf.Sqrt(b)) / (a * xDist);
        angle1 = Mathf.Atan(c);
        angle2 = Mathf.Atan(d);
        float angle;
        if (loft)
        {
            angle = Mathf.Max(angle1, angle2);
        }
        else
        {

            // Non-lofted shots take the lower angle. Example with v = 30, x = 40, y = 0: tanθ ≈
            // 4.358 or 0.2295, giving about 77.1° or 12.9°, so 12.9° is used.
            angle = Mathf.Min(angle1, angle2);
        }
        return angle;
    }

    public void PullBackBow()
    {
        bowAnim.SetBool("FireBow", true);

    }

    public void FireBow()
    {
        //Don't pull this back, it's for the animation
        bowAnim.SetBool("FireBow", false);

        fire = true;

        NPCAnim.SetBool("ArcherFire", true);


    }

    public void ToggleArrow()
    {
        // Flips the held arrow model's visibility on each call.
        bool active = arrow.GetActive();

        arrow.SetActive(!active);
    }

    public void FireArrow()
    {
        Debug.Log("Firing");
        if (closestEnemy == null)
        {
            return;
        }
        // Order matters: the flight time is estimated from the target's current position, its
        // position at that time is predicted, and the launch velocity is solved for that point
        // before the arrow spawns. Then reloaded is cleared, and Reload restores it after
        // reloadTime.
        float timeToImpact = TimeToImpact(closestEnemy.transform.position);
        Vector3 predictPos = PredictPosition(closestEnemy, timeToImpact);
        transform.LookAt(predictPos);
        AnimateShot(predictPos);

        FireProjectile();

        reloaded = false;
        StartCoroutine("Reload");

    }
}
