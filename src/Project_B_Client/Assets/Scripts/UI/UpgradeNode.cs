/*
 * Represents one node of the upgrade tree and colors its image by state: bought, purchasable,
 * locked, or not yet available. A node with an empty nodeList is a root and is purchasable from
 * Awake. Other nodes become purchasable in Update once their prerequisites in nodeList are bought:
 * any one of them, or all of them when requireAllPrevious is set. UpgradeManager reads
 * canPurchaseThis and sets thisPurchased when a payment goes through.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradeNode : MonoBehaviour {
    public Text toolTip;
    public string updgradeName = "New Upgrade";
    public string hint;
    /// <summary>
    /// notYet shows the node greyed and inactive. previousPurchased holds the latest prerequisite
    /// result, and thisPurchased turns true once the node is bought.
    /// </summary>
    public bool notYet, previousPurchased, thisPurchased, canPurchaseThis, requireAllPrevious;
    public List<UpgradeNode> nodeList = new List<UpgradeNode>();

    Image thisImage;
    public Sprite solidCircle, dashedCircle;
    public static Color canPurchase = new Color(0.29803923f, 0.56078434f, 0.29803923f, 0.74509805f), // 76, 143, 76
        isPurchased = new Color(0f, 0f, 0f, 0.74509805f), // 0, 0, 0
        canNotPurchase = new Color(0.6392157f, 0.2784314f, 0.2784314f, 0.74509805f), // 163, 71, 71
        notYetColor = new Color(0.52156866f, 0.52156866f, 0.09019608f, 0.29411766f); //133, 133, 23

    // Use this for initialization
    void Awake () {
        thisImage = GetComponent<Image>();
        toolTip.text = hint;
        if(notYet)
        {
            thisImage.color = notYetColor;
            // Disabling stops Update, so a notYet node keeps notYetColor and this script never
            // makes it purchasable.
            enabled = false;
        }

        if (nodeList.Count == 0)
        {
            canPurchaseThis = true;
        }
	}
    void Update()
    {
        if (nodeList.Count == 0)
        {
            if (thisPurchased)
            {
                thisImage.sprite = solidCircle;
                thisImage.color = isPurchased;
            }
            else
            {
                thisImage.sprite = dashedCircle;
                thisImage.color = canPurchase;
            }
        }
        else
        {
            // The loop body does not use node; it runs the same full check once per prerequisite,
            // so the outcome equals a single check.
            foreach (UpgradeNode node in nodeList)
            {
                previousPurchased = CheckIfCanPurchase();
                if (previousPurchased)
                {
                    if (thisPurchased)
                    {
                        thisImage.sprite = solidCircle;
                        thisImage.color = isPurchased;
                    }
                    else
                    {
                        thisImage.sprite = dashedCircle;
                        thisImage.color = canPurchase;
                    }
                    // canPurchaseThis is only ever set to true, so once unlocked the node stays
                    // purchasable even if the check fails later.
                    canPurchaseThis = true;

                }
                else
                {

                    if (dashedCircle != null)
                    {
                        thisImage.sprite = dashedCircle;
                    }
                    thisImage.color = canNotPurchase;
                }
            }
        }
    }

    public void PurchaseUpgrade()
    {
        // Sets the bought flag from the prerequisite check alone, without charging points. A root
        // node always gets true.
        thisPurchased = CheckIfCanPurchase();
    }

    bool CheckIfCanPurchase()
    {
        // For example, if prerequisite A is bought and B is not, the node unlocks when this is
        // false and stays locked when it is true. With an empty list, both branches give true.
        if(requireAllPrevious)
        {
            foreach (UpgradeNode node in nodeList)
            {
                if (!node.thisPurchased)
                    return false;
                else
                    continue;
            }
            return true;
        }
        else
        {
            foreach (UpgradeNode node in nodeList)
            {
                if (node.thisPurchased)
                    return true;
            }
        }
        // Reached with a non-empty list only when no prerequisite is bought and any one would do,
        // so the result is false.
        return nodeList.Count == 0;
    }
}
