using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallSync : MonoBehaviour
{
    // Every brick laid in this wall
    public List<GameObject> wallBricks = new List<GameObject>();
    public float cleanUpRate = 1f;

    void Start()
    {
        InvokeRepeating("CheckCleanUP", cleanUpRate, cleanUpRate);
    }

    public void AddBrickToWall(GameObject brick, bool isHalf, bool onGround)
    {
        wallBricks.Add(brick);
        BrickScript brickScript = brick.GetComponent<BrickScript>();
        brickScript.onGround = onGround;
        if (!onGround)
        {
            StartCoroutine(Settle(brickScript));
        }
    }

    // Bricks above the ground course fall into place once they are shown
    IEnumerator Settle(BrickScript brickScript)
    {
        yield return null;
        if (brickScript != null && brickScript.gameObject.activeInHierarchy)
        {
            brickScript.RigidBodyCD();
        }
    }

    // Return the bricks that fell off the wall to the brick pool
    public void CheckCleanUP()
    {
        for (int i = wallBricks.Count - 1; i >= 0; i--)
        {
            if (wallBricks[i] == null)
            {
                wallBricks.RemoveAt(i);
                continue;
            }
            BrickScript brickScript = wallBricks[i].GetComponent<BrickScript>();
            if (brickScript.needsCleanUp)
            {
                brickScript.CleanMeUP();
                wallBricks.RemoveAt(i);
            }
        }
    }
}
