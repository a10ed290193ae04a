/*
 * Backs a selection button for a unit. Once GO is assigned, it shows job and health for an NPC, or
 * damage and a sprite for a weapon, and stores itself on the target's components. Clicks are
 * forwarded to NotificationsManager with the list of selected objects. If GO is still unset when
 * enabled, a coroutine polls each frame until it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_Menu_Select : MonoBehaviour {

    [HideInInspector]
    public GameObject GO;
    [HideInInspector]
    public GameObject npc;
    private NotificationsManager nM;

    public Sprite catapult;
    public Sprite ballista;
    public Image buttonImage;

    private bool isNPC;
    public Text npcJob;
    public Text npcHealth;

    public Text weaponDamage;

    [HideInInspector]
    public NPCStats statsScript;

    [HideInInspector]
    public JobAssign jobAssign;

    [HideInInspector]
    public List<GameObject> thisGOList = new List<GameObject>();

    private void Awake()
    {
        // Requires an object named "Event Handler" that carries a NotificationsManager in the
        // scene.
        nM = 
            GameObject.Find("Event Handler").GetComponent<NotificationsManager>();
    }

    private void OnEnable()
    {
        if(GO == null)
        {
            StartCoroutine("CheckForGO");
        }

        else
        {
            GetInfo();
        }
    }

    private void GetInfo()
    {
        // An NPC-tagged object may be a parent: the first direct child named "NPC" becomes the
        // unit, or GO itself if it is named "NPC"; if neither matches, npc keeps its previous
        // value.
        if(GO.tag == "NPC")
        {
            if(GO.name != "NPC")
            {
                foreach(Transform child in GO.transform)
                {
                    if(child.name == "NPC")
                    {
                        npc = child.gameObject;
                        break;
                    }
                }
            }
            else
            {
                npc = GO;
            }

            if(jobAssign == null || statsScript == null)
            {
                jobAssign = npc.GetComponent<JobAssign>();
                statsScript = npc.GetComponent<NPCStats>();
            }
            npcJob.text = "Job : " + jobAssign.job;
            npcHealth.text = "Health : " + Mathf.FloorToInt(statsScript.health);

            // Storing this button on both components gives them a reference back to it.
            jobAssign.menuButton = this;
            statsScript.menuButton = this;

        }

        else
        {
            if(statsScript == null)
            {
                statsScript = GO.GetComponent<NPCStats>();
            }

            statsScript.menuButton = this;
            // Damage is the percentage of health lost, rounded up: health 72.4 gives 100 - 72.4 =
            // 27.6, shown as 28%.
            int damage = Mathf.CeilToInt(100 - statsScript.health);
            weaponDamage.text = " Damage \n" + damage + "%";

            if(GO.name == "Catapult")
            {
                buttonImage.sprite = catapult;
            }

            else
            {
                buttonImage.sprite = ballista;
            }
        }
        // GO is added on each GetInfo call, so repeated enables add it again.
        thisGOList.Add(GO);
    }

    public void MenuSelect()
    {
        // Covers a click that arrives before GetInfo has filled the list.
        if(thisGOList.Count == 0)
        {
            thisGOList.Add(GO);
        }

        nM.MenuSelect(thisGOList);
    }

    public void UpdateNPCInfo()
    {
        if(jobAssign == null || statsScript == null)
        {
            return;
        }

        npcJob.text = "Job : " + jobAssign.job;
        npcHealth.text = "Health : " + Mathf.FloorToInt(statsScript.health);
    }

    public void UpdateWeaponInfo()
    {
        if(statsScript == null)
        {
            return;
        }

        int damage = Mathf.CeilToInt(100 - statsScript.health);
        weaponDamage.text = " Damage \n" + damage + "%";
    }

    /// <summary>
    /// Each pass waits a frame and starts a new copy while GO is unset, then runs GetInfo once GO
    /// is set.
    /// </summary>
    private IEnumerator CheckForGO()
    {
        if(GO == null)
        {
            yield return null;

            StartCoroutine("CheckForGO");

            yield return null;
        }

        else
        {
            GetInfo();

            yield return null;
        }
    }
}
