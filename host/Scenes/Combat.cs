// Combat: what the siege weapons shoot (stone, bolt, explosion, target marker) and their firing state, the
// weapon crew's stop at the weapon, the archers' arrows and bow states, the bomber's marker and bomb, a practice target.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void AddCombat()
    {
        // ExtendForCombat reads the worker prefabs from Map.colors and loads the Catapult and
        // Ballista prefabs by name, so AddBuildings must have built them first.
        Engine.Prefab("Combat Parts", parts => ExtendForCombat());
        // a practice target: a ballista bolt that hits it pays build points
        Body("Target", null, new Vector3(15f, 1f, 45f), new Vector3(2f, 2f, 2f)).AddComponent<Assign_BP>().target = "Ballista Ammo";
        // the older one (Bpts_On_Collision) beside it
        GameObject old = Body("Old Target", null, new Vector3(25f, 1f, 45f), new Vector3(2f, 2f, 2f));
        old.AddComponent<LastHitBy>();
        old.AddComponent<PhotonView>().viewID = 91;
        old.AddComponent<Bpts_On_Collision>().target = "Ballista Ammo";
    }

    // The parts added to the other builders' prefabs are made inside an asset builder, so they are asset parts too.
    static void ExtendForCombat()
    {
        GameObject explosion = Engine.Prefab("Explosion", e =>
        {
            e.AddComponent<PhotonView>();
            e.AddComponent<ParticleSystem>();
            e.AddComponent<ParticleCleanUp>().CleanUpTime = 3f;
            e.AddComponent<AddForcePrefab>();
        });
        GameObject marker = Engine.Prefab("Target Marker", m =>
        {
            m.AddComponent<MeshRenderer>();
            Point("Projector", m.transform, Vector3.up).AddComponent<Projector>().orthographic = true;
        });
        // The catapult's shots loft, with a wider, stronger blast (radius 6, force 60) than the
        // ballista's (3, 40).
        Weapon("Catapult", Shot("Ammo_1", "Untagged", explosion, 6f, 60f), marker, true);
        // The shot's tag is the one the practice targets name, so it must stay "Ballista Ammo" for
        // them to pay.
        Weapon("Ballista", Shot("Ballista_Ammo", "Ballista Ammo", explosion, 3f, 40f), marker, false);

        GameObject arrow = Engine.Prefab("Arrow", a =>
        {
            a.tag = "Arrow";
            a.AddComponent<MeshRenderer>();
            a.AddComponent<SphereCollider>().radius = 0.05f;
            a.AddComponent<Rigidbody>().isKinematic = true;
            a.AddComponent<PhotonView>();
            a.AddComponent<ArrowScript>().trailParticles = Trail(a.transform);
        });
        GameObject bomb = Engine.Prefab("Bomb", b =>
        {
            b.AddComponent<PhotonView>();
            BombScript script = b.AddComponent<BombScript>();
            script.bombMesh = Prop("Bomb Mesh", b.transform, true);
            script.explosionPreFab = explosion;
        });
        GameObject bombMarker = Engine.Prefab("Bomb Marker", m =>
        {
            // Ignore Raycast keeps clicks from landing on the marker's trigger.
            m.layer = IgnoreRaycast;
            m.AddComponent<MeshRenderer>();
            BoxCollider area = m.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.center = Vector3.up;
            area.size = new Vector3(2f, 2f, 2f);
            m.AddComponent<BombTrigger>().bombPrefab = bomb;
        });
        foreach (GameObject worker in new[] { Map.colors.Team1_NPC, Map.colors.Team2_NPC, Map.colors.Team3_NPC, Map.colors.Team4_NPC })
        {
            // Every team's worker prefab must have an "NPC" child with Archer_Job,
            // BombDeliver_Apex and an Animator; a missing one throws here.
            Transform body = worker.transform.Find("NPC");
            Archer_Job archer = body.GetComponent<Archer_Job>();
            archer.arrowPrefab = arrow;
            archer.arrow = Prop("Arrow In Hand", body);
            BombDeliver_Apex bomber = body.GetComponent<BombDeliver_Apex>();
            bomber.bombPrefab = bomb;
            bomber.bombMarker = bombMarker;
            ArcherAnimator(body.GetComponent<Animator>(), archer.bowAnim);
        }
    }

    /// <summary>A siege weapon's shot: a small trigger ball that explodes on what it meets (AmmoScript), with its trail.</summary>
    static GameObject Shot(string name, string tag, GameObject explosion, float radius, float force)
    {
        return Engine.Prefab(name, s =>
        {
            s.tag = tag;
            s.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            s.AddComponent<MeshRenderer>();
            s.AddComponent<SphereCollider>().isTrigger = true;
            // Kinematic trigger: the ball is moved by its scripts, not by physics, and meets
            // things through trigger contacts.
            s.AddComponent<Rigidbody>().isKinematic = true;
            s.AddComponent<PhotonView>();
            AmmoScript ammo = s.AddComponent<AmmoScript>();
            ammo.explosionPrefab = explosion;
            ammo.useExplosion = true;
            ammo.explodeRadius = radius;
            ammo.explodeForce = force;
            ammo.conTrail = Trail(s.transform);
        });
    }

    static GameObject Trail(Transform parent)
    {
        GameObject trail = Point("Trail", parent, Vector3.zero);
        trail.AddComponent<ParticleSystem>();
        trail.AddComponent<ParticleCleanUp>();
        return trail;
    }

    /// <summary>The weapon prefab's combat parts: its shot and target marker, the crew's stop behind it (a trigger around
    /// the loading point, where CatapultScript meets its crew), and the firing clip whose event launches the shot.</summary>
    static void Weapon(string name, GameObject shot, GameObject marker, bool loft)
    {
        GameObject weapon = (GameObject)Resources.Load(name);
        CatapultScript cat = weapon.GetComponent<CatapultScript>();
        cat.projectilePrefab = shot;
        cat.targetMarkerPrefab = marker;
        cat.loft = loft;
        GameObject stop = Point("Crew Stop", weapon.transform, Vector3.zero);
        stop.layer = IgnoreRaycast;
        BoxCollider area = stop.AddComponent<BoxCollider>();
        area.isTrigger = true;
        // Spans z -5 to 2 and y 0 to 2, around the loading point at z -2.5.
        area.center = new Vector3(0f, 1f, -1.5f);
        area.size = new Vector3(5f, 2f, 7f);
        // Builds on the Idle state WeaponPrefab added; the Launch event comes 0.5 s into the 1.5 s
        // clip.
        weapon.GetComponent<Animator>().AddState("Firing", 1.5f).EnteredBy("Fire").From("Idle").Then("Idle").AddEvent(0.5f, "Launch");
    }

    /// <summary>The worker's bow states: ready (aiming), and firing from there, a shot a clip (draw, arrow in hand, loose),
    /// as long as the archer stays ready.</summary>
    static void ArcherAnimator(Animator animator, Animator bow)
    {
        animator.AddState("Archer Ready", 0.5f).While("Archer Ready").Looping();
        // ToggleArrow runs twice in each clip, so the arrow in hand ends each loop as it began.
        // The three events at 1 s are added in the order bow, arrow, shot.
        animator.AddState("Archer Fire", 2f).EnteredBy("ArcherFire").From("Archer Ready").While("Archer Ready").Looping()
            .AddEvent(0.2f, "PullBackBow").AddEvent(0.3f, "ToggleArrow").AddEvent(1f, "FireBow").AddEvent(1f, "ToggleArrow")
            .AddEvent(1f, "FireArrow");
        bow.AddState("Idle", 1f).Looping();
        // The bow stays drawn only while its FireBow parameter holds.
        bow.AddState("Drawn", 1f).While("FireBow").Looping();
    }
}
