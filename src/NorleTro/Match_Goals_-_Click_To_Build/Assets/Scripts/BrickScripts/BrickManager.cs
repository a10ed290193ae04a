/*
 * Keeps pools of inactive full and half bricks parented under this object. GenerateBricks refills
 * them in the background, adding at most one full brick (a random pick of three prefabs) and one
 * half brick every half second, up to 50 and 10. RequestBrick takes a brick from a pool or
 * instantiates one when the pool is empty. ReturnBrick deactivates a brick and puts it back.
 * BuyBricks separately charges stone for a purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BrickManager : MonoBehaviour
{
    private static BrickManager s_singleton;

    public static BrickManager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<BrickManager>();
            }
            return s_singleton;
        }
    }

    public GameObject brick1;
    public GameObject brick2;
    public GameObject brick3;
    public GameObject halfBrick;

    private List<GameObject> brickList = new List<GameObject>();
    private List<GameObject> halfList = new List<GameObject>();

    /// <summary>
    /// One cached wait is reused by every refill tick.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.5f);

    void OnEnable()
    {
        StartCoroutine(GenerateBricks());
    }

    void OnDisable()
    {
        StopCoroutine(GenerateBricks());
    }

    IEnumerator GenerateBricks()
    {
        if (brickList.Count < 50)
        {
            GameObject tempBrick = Instantiate(ChooseRandomBrick()) as GameObject;
            tempBrick.SetActive(false);
            tempBrick.transform.parent = this.transform;
            brickList.Add(tempBrick);
        }

        if (halfList.Count < 10)
        {
            GameObject tempBrick = Instantiate(halfBrick) as GameObject;
            tempBrick.SetActive(false);
            tempBrick.transform.parent = this.transform;
            halfList.Add(tempBrick);
        }

        yield return wait;
        // Each tick chains a new coroutine rather than looping.
        StartCoroutine(GenerateBricks());
    }

    public bool BuyBricks(int numToBuy)
    {
        int tempStonePrice = Build_Costs.singleton.GetPrices("Brick").stone;
        // Stone must exceed the total cost; with a price of 2 and 5 bricks, 11 stone passes and 10
        // fails.
        if (Enconomy_Manager.singleton.stone > tempStonePrice * numToBuy)
        {
            Enconomy_Manager.singleton.stone -= tempStonePrice * numToBuy;
            return true;
        }
        else
        {
            UI_HintPopUp.singleton.AddHint("Not Enough Bricks", true);
            UI_Audio.singleton.PLayError();
            return false;
        }
    }

    public GameObject RequestBrick(bool isHalfBrick)
    {
        GameObject tempBrick;
        if (isHalfBrick)
        {
            if (halfList.Count > 0)
            {
                tempBrick = halfList[0];
                // Half bricks are named "HalfBrick" so that BrickScript returns them to the half
                // pool.
                tempBrick.name = "HalfBrick";
                halfList.Remove(tempBrick);
            }
            else
            {
                tempBrick = Instantiate(halfBrick) as GameObject;
                tempBrick.name = "HalfBrick";
            }
            return tempBrick;
        }
        if (brickList.Count > 0)
        {
            // Full bricks are taken from a random slot in the pool rather than from the front.
            tempBrick = brickList[Random.Range(0, brickList.Count - 1)];
            brickList.Remove(tempBrick);
        }
        else
        {
            tempBrick = Instantiate(ChooseRandomBrick()) as GameObject;
            tempBrick.SetActive(false);
        }
        return tempBrick;
    }

    public void ReturnBrick(GameObject brick, bool isHalf)
    {
        
        // Returned bricks are deactivated and reparented, so they match freshly generated ones.
        brick.SetActive(false);
        if (isHalf)
        {
            halfList.Add(brick);
        }
        else
        {
            brickList.Add(brick);
        }
        brick.transform.parent = this.transform;
    }

    GameObject ChooseRandomBrick()
    {
        GameObject tempBrick;
        // Integer Random.Range excludes the upper bound, giving 0, 1 or 2 with equal chance.
        int randomNumber = Mathf.FloorToInt(Random.Range(0, 3));

        switch (randomNumber)
        {
            case 0:
                tempBrick = brick1;
                break;
            case 1:
                tempBrick = brick2;
                break;
            case 2:
                tempBrick = brick3;
                break;
            default:
                tempBrick = brick1;
                break;
        }
        return tempBrick;
    }
}
