// Scene 12, the prototypes: the older movers (a patrolling enemy, a bomb carrier walking to a depot, a tree to chop)
// in the west, the launcher test (fire on Space, trajectory, target) and the physics tests in the middle, and a blast
// corner (a crate, a hinged gate and a rock that explodes where it lands) in the east.
using UnityEngine;

public static partial class Scenes
{
    public const int Prototypes = 12;

    static void BuildPrototypes()
    {
        Ground("Terrain", 200).tag = "Terrain";
        GameObject cam = MainCamera(null);
        cam.transform.position = new Vector3(0, 50, -50);
        cam.transform.LookAt(Vector3.zero);
        Transform ui = Ui.Node("Canvas", null).transform;

        // the older movers: an enemy patrolling two waypoints, a carrier taking a bomb to the depot (which hands it one)
        GameObject enemy = Body("Enemy", null, new Vector3(-40, 1, -10), new Vector3(1, 2, 1));
        NavMeshAgent agent = enemy.AddComponent<NavMeshAgent>();
        agent.speed = 5;
        agent.baseOffset = 1;
        EnemyMovementTest patrol = enemy.AddComponent<EnemyMovementTest>();
        patrol.wp1 = Point("WP1", null, new Vector3(-30, 0, -10));
        patrol.wp2 = Point("WP2", null, new Vector3(-50, 0, -10));
        enemy.AddComponent<EVROVIO.GroupPathing>();

        GameObject depot = Point("Bomb Depot", null, new Vector3(-40, 0, 30));
        SolidWithZone(depot, new Vector3(4, 3, 4), new Vector3(10, 3, 10));
        depot.AddComponent<BombDepotScript>().enabled = false;   // it only keeps the count here: its Update fills a building panel
        depot.AddComponent<BombDepotTrigger>();
        GameObject carrier = Body("Bomber", null, new Vector3(-40, 1, 15), new Vector3(1, 2, 1));
        carrier.AddComponent<Rigidbody>().isKinematic = true;
        carrier.AddComponent<PhotonView>();
        agent = carrier.AddComponent<NavMeshAgent>();
        agent.speed = 3;
        agent.baseOffset = 1;
        agent.stoppingDistance = 3;
        carrier.AddComponent<Animator>().AddState("Move", 1).Looping().rootMotion = new Vector3(0, 0, 3);
        NPC_Follow follow = carrier.AddComponent<NPC_Follow>();
        follow.navAgent = agent;
        follow.enabled = false;   // it only names the agent for NPC_Mecanim: the carrier walks on its own agent
        carrier.AddComponent<NPC_Carry>().bomb = Prop("Bomb", carrier.transform);
        carrier.AddComponent<NPC_Mecanim>();
        carrier.AddComponent<NPC_Animation>();
        carrier.AddComponent<NPC_Move_To>().destination = depot;
        carrier.AddComponent<BombDropping>();

        GameObject tree = Body("Tree", null, new Vector3(-25, 3, 45), new Vector3(1, 6, 1));
        GameObject trunk = Body("Trunk", tree.transform, Vector3.zero, Vector3.one);
        trunk.AddComponent<Rigidbody>().isKinematic = true;
        ChopTreeDown chop = tree.AddComponent<ChopTreeDown>();
        chop.parentCol = tree.GetComponent<Collider>();
        chop.treeCol = trunk.GetComponent<Collider>();
        chop.treeCol.enabled = false;
        chop.treeAudio = tree.AddComponent<AudioSource>();
        chop.treeAudio.clip = AudioClip.Create("Falling", 44100, 1, 44100, false);
        chop.torque = 5;
        chop.fallDown = true;
        chop.enabled = false;
        Ui.Button("Chop Tree", ui, chop, "set_enabled", true);

        // the launcher test: Space fires, a toggle solves the trajectory, a button moves the target to the mouse
        GameObject launcher = Body("Launcher", null, new Vector3(0, 1, 0), new Vector3(2, 2, 3));
        Animator anim = launcher.AddComponent<Animator>();
        anim.AddState("Idle", 1).Looping();
        anim.AddState("Firing", 1).While("Fire").Looping();
        launcher.AddComponent<Catapult_Fire_Test>();
        TrajectoryCalculator calc = launcher.AddComponent<TrajectoryCalculator>();
        calc.xDist = 30;
        calc.velocity = 20;
        calc.enabled = false;
        Ui.Toggle("Solve Trajectory", ui, false, calc, "set_enabled");
        TargetMotion motion = launcher.AddComponent<TargetMotion>();
        motion.target = Prop("Target", null, true);
        motion.activeLauncher = launcher;
        Ui.Button("Move Target", ui, motion, "MoveTarget");

        GameObject falling = Body("Box", null, new Vector3(5, 2, -20), Vector3.one);
        falling.AddComponent<Rigidbody>();
        falling.AddComponent<CenterOfMass>();
        falling.AddComponent<CheckForMotion>();
        falling.AddComponent<CollisionTest>();
        new GameObject("Random Numbers").AddComponent<RandomNumTest>();
        new GameObject("Dont Destroy").AddComponent<DontDestory>();

        // the blast corner: the rock hangs hidden until dropped
        Body("Crate", null, new Vector3(40, 0.5f, -10), Vector3.one).AddComponent<Rigidbody>();
        GameObject gate = Body("Gate", null, new Vector3(38, 1, -10), Vector3.one);
        gate.AddComponent<HingeJoint>();
        gate.AddComponent<Rigidbody>().isKinematic = true;
        GameObject rock = Body("Rock", null, new Vector3(50, 3, -25), Vector3.one);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<ExplosiveTest>();
        rock.SetActive(false);
        Ui.Button("Drop Rock", ui, rock, "SetActive", true);
    }
}
