/*
 * Holds an NPC's or weapon's health and movement values, applies networked damage and runs the
 * death sequence. Starting values come from a scene object named "Stats" in Awake, and they are
 * refreshed whenever Stats_Manager raises npcStatsUpdate. Damage enters through DoDamage, which
 * relays a GotHit RPC to every client. Each client subtracts the damage, and the first drop to
 * zero calls NPCDeath, which branches on the object's tag, disables selection and starts a 10
 * second countdown before the object is destroyed. Explosions knock an NPC down through the
 * animator's KnockedDown flag for half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPCStats : Photon.MonoBehaviour
{
    public float health = 100f;
    public float speed = 1f;
    public float damageModifer = 1f;
    public float stunDuration = 10f;

    public float speedMuliplier = 1f;
    public float carrySpeed = 3.5f;
    public float runSpeed = 5f;

    public int carryCapacity = 2;

    private float velocity;

    public bool dead;

    private float mass;

    public Text healthText;
    public Text speedText;
    public Text jobText;
    public GameObject NPCInfo;
    public GameObject WeaponGO;
    public GameObject brokenMesh;
    private NPC_Audio audioScript;
    public ClickToSelect clickToSelect;
    private JobAssign jobAssign;
    private Animator _animator;

    [HideInInspector]
    public UI_Menu_Select menuButton;

    private void Awake()
    {
        clickToSelect = GetComponent<ClickToSelect>();
        jobAssign = GetComponent<JobAssign>();        
        _animator = GetComponent<Animator>();
        audioScript = GetComponent<NPC_Audio>();

        if (GetComponent<Rigidbody>())
        {
            mass = GetComponent<Rigidbody>().mass;
        }

        // Every object carrying these stats is moved to physics layer 7 when it wakes.
        gameObject.layer = 7;

        // The "Stats" object is optional; without it the inspector defaults (health 100, carry
        // speed 3.5, run speed 5) remain.
        if(GameObject.Find("Stats") != null)
        {
            GameObject temp = GameObject.Find("Stats");
            Stats_Manager stats = temp.GetComponent<Stats_Manager>();

            health = stats.npcHealth;
            carrySpeed = stats.npcWalk;
            runSpeed = stats.npcRun;
        }

    }
    private void OnEnable()
    {
        // The handler is subscribed only while the component is enabled, so a disabled or
        // destroyed object stops receiving changes from the static event.
        Stats_Manager.npcStatsUpdate += UpdateStats;
    }

    private void OnDisable()
    {
        Stats_Manager.npcStatsUpdate -= UpdateStats;
    }

    public void HitByExplosion()
    {
        if (tag == "NPC")
        {
            Debug.Log("Getting Knocked Down");
            _animator.SetBool("KnockedDown", true);
            audioScript.PlayInjury();
            StartCoroutine("GetUp");
        }
        else if(menuButton != null)
        {
            menuButton.UpdateWeaponInfo();
        }
    }

    public void DoDamage(float damage)
    {
        // AllBufferedViaServer makes every client, this one included, run GotHit in the order the
        // server relays it. It also buffers the call, so clients that join later replay the same
        // damage.
        photonView.RPC("GotHit", PhotonTargets.AllBufferedViaServer, damage);

        if (menuButton != null)
        {
            menuButton.UpdateNPCInfo();
        }
    }

    IEnumerator GetUp()
    {
        // Clears the KnockedDown flag 0.5 seconds after HitByExplosion set it.
        yield return new WaitForSeconds(0.5f);
        _animator.SetBool("KnockedDown", false);
        yield return null;
    }

    private void NPCDeath()
    {
        if (menuButton != null)
        {
            menuButton.gameObject.SetActive(false);
        }

        if (tag == "NPC")
        {           
            gameObject.GetComponent<JobAssign>().DisableJobScripts();
            _animator.SetBool("Dead", true);
            jobAssign.RemoveUnemployedWorker();
            jobAssign.enabled = false;

            if (GetComponent<NPC_Follow>().navAgent.isOnNavMesh)
            {
                GetComponent<NPC_Follow>().navAgent.Stop();
            }

            audioScript.PlayDeath();
            NPCManager.singleton.removeNPC(gameObject);
        }
        else if (tag == "Weapon")
        {
            // A weapon swaps its intact model for brokenMesh when both are assigned; the
            // CatapultScript component must be present.
            gameObject.GetComponent<CatapultScript>().enabled = false;
            
            if (WeaponGO != null)
            {
                WeaponGO.SetActive(false);
            }

            if(brokenMesh != null)
            {
                brokenMesh.SetActive(true);
            }
        }

        // Runs for every tag, so the dead object can no longer be selected.
        clickToSelect.selected = false;
        clickToSelect.selectionRing.SetActive(false);
        clickToSelect.enabled = false;
        StartCoroutine("SlowFadeDeath");
    }

    private void ToggleRigidbody(bool toggle)
    {
        Rigidbody NPCrb = GetComponent<Rigidbody>();
        // isKinematic is flipped from its current state whatever toggle is; toggle only chooses
        // between free rotation and frozen X/Z rotation.
        NPCrb.isKinematic = !NPCrb.isKinematic;

        if (toggle == true)
        {
            NPCrb.constraints = RigidbodyConstraints.None;
        }
        else
        {
            NPCrb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
    }

    IEnumerator SlowFadeDeath()
    {
        yield return new WaitForSeconds(10f);

        // Only the owning client removes the root over the network, and offline play destroys it
        // locally. Connected clients that do not own it do nothing here.
        if(PhotonNetwork.connected && GetComponent<PhotonView>().isMine)
        {
            PhotonNetwork.Destroy(transform.root.gameObject);
        }
        else if(!PhotonNetwork.connected)
        {
            Destroy(transform.root.gameObject);
        }

        yield return null;
    }

    [PunRPC]
    private void GotHit(float damage)
    {
        health -= damage;

        // The dead flag makes NPCDeath run once even if more buffered hits arrive. Health is
        // clamped, so 30 hit by 50 gives -20, which is then set to 0.
        if (health <= 0 && !dead)
        {
            health = 0;
            NPCDeath();
            dead = true;
        }
    }

    private void UpdateStats()
    {
        runSpeed = Stats_Manager.singleton.npcRun;
        carrySpeed = Stats_Manager.singleton.npcWalk;

        // Adding the difference sets health equal to npcHealth: 60 with npcHealth 100 becomes 60 +
        // 40 = 100, so damage taken so far is discarded.
        health += Stats_Manager.singleton.npcHealth - health;

    }
}
