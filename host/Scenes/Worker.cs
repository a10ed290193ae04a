// The worker prefabs, one per team colour ("NPC_Red", "NPC_Blue", "NPC_Yellow", "NPC_Purple"), as NPC_Color_Selection
// hands them to AssetPlacement: a root with a PhotonView, the body "NPC" with every worker script (the job scripts off
// but the campfire's, which idles the unemployed) and the follow object whose NavMeshAgent the body follows.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Indexed by team number 0 to 3 and kept parallel to teamColor: TeamMaterial reads both arrays
    /// at one index, so team 2 gives "Yellow NPC" in Color.yellow, and WorkerPrefab names team 2's
    /// prefab "NPC_Yellow".
    /// </summary>
    public static readonly string[] TeamColors = { "Red", "Blue", "Yellow", "Purple" };
    /// <summary>
    /// Unity has no purple constant, so purple is written out as half red plus half blue.
    /// </summary>
    static readonly Color[] teamColor = { Color.red, Color.blue, Color.yellow, new Color(0.5f, 0f, 0.5f) };

    /// <summary>A team's material ("Red NPC", "Red Icon"...), as the designer made one per team.</summary>
    static Material TeamMaterial(int team, string kind)
    {
        // Each call builds a new Material, so TeamMaterial(3, "Icon") gives one named "Purple
        // Icon" with colour (0.5, 0, 0.5).
        return new Material { name = TeamColors[team] + " " + kind, color = teamColor[team] };
    }

    /// <summary>The waypoint marker units drop where they are sent (BaseUnit.patrolMarker).</summary>
    static GameObject PatrolMarker()
    {
        return Engine.Prefab("Patrol Marker", m => m.AddComponent<MeshRenderer>());
    }

    /// <summary>
    /// Makes a hidden child with a MeshRenderer, parented without keeping its world position so it
    /// sits at the parent's origin. Pass active as true for a prop that shows from the start, as
    /// the minimap icon does.
    /// </summary>
    static GameObject Prop(string name, Transform parent, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<MeshRenderer>();
        go.SetActive(active);
        return go;
    }

    static GameObject WorkerPrefab(int team, GameObject patrolMarker)
    {
        return Engine.Prefab("NPC_" + TeamColors[team], root =>
        {
            root.tag = "NPC";
            root.AddComponent<PhotonView>();
            GameObject follow = new GameObject("NPC Follow");
            follow.transform.SetParent(root.transform, false);
            follow.transform.localPosition = Vector3.up;
            NavMeshAgent agent = follow.AddComponent<NavMeshAgent>();
            agent.baseOffset = 1f;
            agent.stoppingDistance = 1f;

            GameObject body = new GameObject("NPC");
            body.tag = "NPC";
            body.transform.SetParent(root.transform, false);
            Transform t = body.transform;
            body.AddComponent<PhotonView>();
            Rigidbody rb = body.AddComponent<Rigidbody>();
            // Kinematic, so forces and collisions do not move the body; with X and Z rotation
            // frozen, it can only turn about the vertical axis.
            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
            // With its centre one unit up and a height of 2, the capsule spans from the body's
            // origin to two units above it.
            capsule.center = Vector3.up;
            capsule.height = 2f;
            capsule.radius = 0.4f;
            WorkerAnimator(body.AddComponent<Animator>());
            GameObject mesh = new GameObject("Body Mesh");
            mesh.transform.SetParent(t, false);
            SkinnedMeshRenderer skin = mesh.AddComponent<SkinnedMeshRenderer>();
            GameObject icon = Prop("MiniMap Icon", t, true);

            // WeaponsReloadJobScript's Awake takes its agent from NPC_Follow.navAgent, so the
            // agent is assigned here, before the job scripts are added.
            NPC_Follow follower = body.AddComponent<NPC_Follow>();
            follower.followGO = follow;
            follower.navAgent = agent;
            NPC_Carry carry = body.AddComponent<NPC_Carry>();
            carry.bomb = Prop("Bomb", t);
            carry.ammoCata = Prop("Catapult Ammo", t);
            carry.ammoBallista = Prop("Ballista Ammo", t);
            carry.lumber = Prop("Lumber", t);
            carry.lumberPile = Prop("Lumber Pile", t);
            carry.stone = Prop("Stone", t);
            carry.minerals = Prop("Minerals", t);
            carry.bow = Prop("Bow", t);
            carry.quiver = Prop("Quiver", t);
            carry.sword = Prop("Sword", t);
            carry.shield = Prop("Shield", t);
            carry.axe = Prop("Axe", t);
            carry.pick = Prop("Pick", t);
            body.AddComponent<NPC_Mecanim>();
            body.AddComponent<shaderGlow>();
            NPC_Audio voice = body.AddComponent<NPC_Audio>();
            voice.audioSource = Sound("Acknowledge", t, 0.5f);
            voice.acknowledge = voice.audioSource.clip;
            // These silent clips are sized by sample count at 44100 Hz mono: 22050 samples make
            // the injury clip half a second long, and 44100 make the death clip one second.
            voice.injury = AudioClip.Create("Injury", 22050, 1, 44100, false);
            voice.death = AudioClip.Create("Death", 44100, 1, 44100, false);
            NPCStats stats = body.AddComponent<NPCStats>();
            ClickToSelect select = body.AddComponent<ClickToSelect>();
            select.selectionRing = Prop("Selection Ring", t);
            select.healthbar = HealthBar(t, stats);
            select.rend = skin;
            // ClickToSelect and NPCStats point at each other, and the health bar is built from the
            // same stats.
            stats.clickToSelect = select;

            JobAssign jobs = body.AddComponent<JobAssign>();
            jobs.ammoJob = Off(body.AddComponent<AmmoDepotJob>());
            jobs.mineralHavest = Off(body.AddComponent<MineralHarvest>());
            jobs.weaponReloadJob = Off(body.AddComponent<WeaponsReloadJobScript>());
            jobs.bombDeliverScript = Off(body.AddComponent<BombDeliver_Apex>());
            jobs.bombDeliverScript.bombCurser = Prop("Bomb Cursor", t);
            jobs.lumberScript = Off(body.AddComponent<Harvest_Lumber>());
            jobs.workShopScript = Off(body.AddComponent<WorkShop_Job>());
            jobs.stoneScript = Off(body.AddComponent<Harvest_Stone>());
            jobs.fletcherScript = Off(body.AddComponent<Fletcher_Job>());
            // The chained assignment makes the local and jobs.archerScript the same disabled
            // component. The bow and quiver it gets are the carry props, not new objects.
            Archer_Job archer = jobs.archerScript = Off(body.AddComponent<Archer_Job>());
            archer.bowGO = carry.bow;
            archer.quiverGO = carry.quiver;
            archer.bowAnim = carry.bow.AddComponent<Animator>();
            archer.launchLocation = new GameObject("Launch Location");
            archer.launchLocation.transform.SetParent(t, false);
            // The launch point sits 1.5 units up and 0.5 forward of the body's origin.
            archer.launchLocation.transform.localPosition = new Vector3(0f, 1.5f, 0.5f);
            Swordsman sword = jobs.swordScript = Off(body.AddComponent<Swordsman>());
            foreach (BaseUnit unit in new BaseUnit[] { archer, sword })
            {
                // Both scripts get the very same marker object that was passed into WorkerPrefab.
                unit.patrolMarker = patrolMarker;
                // A layer mask with only the ground layer's bit set.
                unit.terrainLayer = 1 << GroundLayer;
            }
            jobs.campfireScript = body.AddComponent<Campfire_Job>();
            jobs.cyScript = Off(body.AddComponent<ConstructionYard_Job>());

            body.AddComponent<SpeedMonitor>();
            NPC_Colors colors = body.AddComponent<NPC_Colors>();
            colors.npcBody = mesh;
            colors.miniMapIcon = icon;
            // Each prefab gets eight fresh materials, two per team, so NPC_Colors has the body and
            // icon materials of all four teams at hand.
            colors.redNPCMat = TeamMaterial(0, "NPC"); colors.blueNPCMat = TeamMaterial(1, "NPC");
            colors.yellowNPCMat = TeamMaterial(2, "NPC"); colors.purpleNPCMat = TeamMaterial(3, "NPC");
            colors.redIconMat = TeamMaterial(0, "Icon"); colors.blueIconMat = TeamMaterial(1, "Icon");
            colors.yellowIconMat = TeamMaterial(2, "Icon"); colors.purpleIconMat = TeamMaterial(3, "Icon");
            body.AddComponent<RegisterBuild>();
            body.AddComponent<Selection_Button_Assign>();
            body.AddComponent<NPC_Optimization>().meshRend = skin;

            GameObject detect = new GameObject("Detect");
            // It is on the Ignore Raycast layer, so a Physics.Raycast with the default mask, such
            // as Weapon_Move's right-click ray, passes through this trigger sphere instead of
            // stopping on it.
            detect.layer = IgnoreRaycast;
            detect.transform.SetParent(t, false);
            SphereCollider bubble = detect.AddComponent<SphereCollider>();
            bubble.isTrigger = true;
            bubble.radius = 1f;
            detect.AddComponent<Enemy_Detection>();
        });
    }

    /// <summary>
    /// Returns the script it was given, keeping its own type, so a component can be added, disabled
    /// and assigned in one expression.
    /// </summary>
    static T Off<T>(T script) where T : Behaviour
    {
        script.enabled = false;
        return script;
    }

    /// <summary>The worker's controller: idle, carrying a load, knocked down and getting up, dead.</summary>
    static void WorkerAnimator(Animator animator)
    {
        animator.AddState("Idle", 1f).Looping();
        animator.AddState("Dead", 2f).While("Dead").Looping();
        animator.AddState("Knocked Down", 1f).While("KnockedDown").Then("Getting Up").Add(new NPC_KnockedDown());
        animator.AddState("Getting Up", 1f).Then("Idle").Add(new NPC_GettingUp());
        // HasLoad is the bool WeaponsReloadJobScript sets from hasAmmo on each pass of its job
        // loop.
        animator.AddState("Heavy Carry", 1f).While("HasLoad").Looping().Add(new HeavyCarryState());
    }
}
