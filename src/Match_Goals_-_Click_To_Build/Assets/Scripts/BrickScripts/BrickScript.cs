using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-brick behaviour: picks mass from the parent's tag, briefly drops out of kinematic mode while
/// building, and flags itself for return to the pool.
/// </summary>
public class BrickScript : Photon.MonoBehaviour
{
    private Rigidbody rB;

    public bool onGround = false;
    bool isHalf = false;

    // Toggles for cleaning up Bricks that are floating
    public bool needsCleanUp = false;

    // Script pointers
    ClickToSelect clickToSelect;

    // Parent pointers
    public WallHeight parentWallHeight;
    WallHeight wallParentScript;
    WallSync wallSyncScript;

    // List of brick on top
    public List<GameObject> onTopList = new List<GameObject>();

    // Toggle Gravity
    bool gameSetup = true;
    public float kinematicDelay = 5.0f;

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so pooled, inactive bricks get no setup-exit
        // events.
        NotificationsManager.exitGameSetup += FinishGameSetup;

        SetParentScripts();

		// Pooled bricks are reused after ReturnBrick, so a leftover clean-up flag is cleared on
		// every enable.
		needsCleanUp = false;
    }

    void OnDisable()
    {
        NotificationsManager.exitGameSetup -= FinishGameSetup;
    }


    void Start()
    {
        GameObject temp = GameObject.Find("Stats");
        Stats_Manager statManager = temp.GetComponent<Stats_Manager>();
        rB = this.GetComponent<Rigidbody>();

        // Change Stats Based With Walls & Flags
        if (transform.parent != null)
        {
            wallSyncScript = transform.parent.GetComponent<WallSync>();
            if (transform.parent.tag == "Flag")
            {
                // Flag bricks use their own mass so flags can be weighted apart from wall bricks.
                gameObject.GetComponent<Rigidbody>().mass = statManager.flagBrickMass;
            }
            else
            {
                gameObject.GetComponent<Rigidbody>().mass = statManager.brickMass;
            }
        }
    }

    public void SetParentScripts()
    {
        if (transform.parent == null)
        {
            return;
        }

        wallParentScript = transform.parent.GetComponent<WallHeight>();
        if (wallParentScript != null)
        {
            parentWallHeight = wallParentScript;
            parentWallHeight.AddChildSelected(this.gameObject);
        }
    }

    void FinishGameSetup()
    {
        gameSetup = false;
        // Only the owning client clears the wall's selected flag, and only when the parent has a
        // WallHeight.
        if (photonView.isMine && transform.parent != null && transform.parent.GetComponent<WallHeight>())
        {
            parentWallHeight.selected = false;
        }
    }

    // A Simple way to try and force bricks to fall & stay up right when building.
    public void RigidBodyCD()
    {
        if (!onGround)
        {
            // Stopping first restarts the timer, so repeated calls extend the physics window
            // instead of stacking coroutines. The string form is needed because StopCoroutine by
            // name only stops coroutines that were started by name.
            StopCoroutine("ToggleRigidBody");
            StartCoroutine("ToggleRigidBody");
        }
    }

    IEnumerator ToggleRigidBody()
    {
        if (rB == null)
        {
            rB = gameObject.GetComponent<Rigidbody>();
        }
        rB.isKinematic = false;
        // With the default 5, the brick falls and settles for 5 s, then freezes in place.
        yield return new WaitForSeconds(kinematicDelay);
        rB.isKinematic = true;

        yield return null;
    }


    void OnCollisionEnter(Collision col)
    {
        // Clean up any bricks that land on Unprotected grass
        if (col.gameObject.tag == "Terrain" && !onGround)
        {
            needsCleanUp = true;
        }

        // If This Brick is on the Ground Add bricks to the list to clear, if needed
        else if (onGround && col.gameObject.tag == "Brick")
        {
            onTopList.Add(col.gameObject);
        }
    }

    // If this brick is on the ground THENcheck when it exits what is on top of it, if nothing
    // then clean this brick up in time
    void OnCollisionExit(Collision col)
    {
        // Remove that Game Object From the list,
        if (col.gameObject.tag == "Brick" && onGround)
        {
            if (onTopList.Contains(col.gameObject))
            {
                onTopList.Remove(col.gameObject);
            }

            // if The List is empty set this bool to true
            if (onTopList.Count == 0 && !col.rigidbody.isKinematic)
            {
                needsCleanUp = true;
            }
        }
    }


    void RemoteCleanUP()
    {
        wallSyncScript.CheckCleanUP();
    }

    public void CleanMeUP()
    {
        if (this.gameObject.GetActive())
        {
            StartCoroutine(BrickCleanUp());
        }
    }

    // Cleans up if needed and sets a bool so that it doesn't clean multiple time
    IEnumerator BrickCleanUp()
    {
        if (!gameObject.GetActive())
        {
            yield break;
        }

        // This is cleared before the 5 s wait so code polling needsCleanUp does not schedule the
        // same brick again.
        needsCleanUp = false;
        yield return new WaitForSeconds(5);

        BrickManager tempManager = BrickManager.singleton;
        // RequestBrick names half bricks "HalfBrick", so the name decides which pool list gets
        // this brick back.
        if (this.name == "HalfBrick")
        {
            tempManager.ReturnBrick(this.gameObject, true);
        }
        else
        {
            tempManager.ReturnBrick(this.gameObject, false);
        }
    }
}
