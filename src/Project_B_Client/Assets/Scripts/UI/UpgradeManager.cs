/*
 * Applies purchases made in the upgrade tree. Every purchase method first calls CheckCanPurchase,
 * which needs the node set by SetUpgrade to be purchasable and not yet bought. It then charges
 * cost from Enconomy_Manager build points and raises the price for the next purchase. Unlocks set
 * flags on the building chosen by SetBuildingToUpgrade and raise unitUpgrade. Stat upgrades change
 * Stats_Manager values and ask it to refresh the matching group. SetUpgrade must run before any
 * purchase, and SetBuildingToUpgrade must run before AddUnit or AddWeapon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-building flags for which recruit slots and build slots are unlocked, tagged with the
/// building type. The parameterless constructor tags it as other.
/// </summary>
[System.Serializable]
public class buildingRecruits
{
    public buildingType _type;

    public bool
    recruit1, recruit2,
    recruit3, recruit4,
    build1, build2, build3, build4;

    public buildingRecruits()
    {
        _type = buildingType.other;
    }

    public buildingRecruits(buildingType thisType)
    {
        _type = thisType;
    }
}

public class UpgradeManager : MonoBehaviour
{
    private static UpgradeManager s_singleton;


    public UpgradeNode upgrade;
    public Text costText;

    /// <summary>
    /// Refers to one of the building fields below, so setting flags through it changes that field.
    /// It stays null until SetBuildingToUpgrade picks a case.
    /// </summary>
    private buildingRecruits _building;

    public delegate void unitUpgrades(buildingType btype);
    /// <summary>
    /// Raised after AddUnit or AddWeapon with the type of the building changed, so listeners can
    /// re-read that building's flags.
    /// </summary>
    public static event unitUpgrades unitUpgrade;
    /// <summary>
    /// The build point price of the next purchase. All upgrades share it, so every purchase of any
    /// kind raises it.
    /// </summary>
    public int cost = 100;
    public float costMultiplier = 1.25f;

    public buildingRecruits barracks = new buildingRecruits(buildingType.barracks);
    public buildingRecruits fletcher = new buildingRecruits(buildingType.fletcher);
    public buildingRecruits constructionYard = new buildingRecruits(buildingType.constructionYard);
    public buildingRecruits airfield = new buildingRecruits(buildingType.airfield);
    public buildingRecruits navalYard = new buildingRecruits(buildingType.navalYard);
    public buildingRecruits other = new buildingRecruits();


    public static UpgradeManager singleton
    {

        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UpgradeManager>();
            }
            return s_singleton;
        }
    }

    public void SetUpgrade(UpgradeNode upgradeScript)
    {
        upgrade = upgradeScript;
    }

    /// <summary>
    /// Charges the price and marks the current node bought, with no further effect.
    /// </summary>
    public void DummyUpgrade()
    {
        if (!CheckCanPurchase()) return;
    }

    /// <summary>
    /// The button is activated only after the purchase succeeds.
    /// </summary>
    public void ToggleButton(GameObject button)
    {
        if (!CheckCanPurchase()) return;

        button.SetActive(true);
    }

    public void SetBuildingToUpgrade(int bType)
    {
        // Indices 0 to 4 map to barracks, fletcher, constructionYard, airfield and navalYard. Any
        // other value keeps the previous selection, and other is never chosen here.
        switch (bType)
        {
            case 0:
                _building = barracks;
                break;
            case 1:
                _building = fletcher;
                break;
            case 2:
                _building = constructionYard;
                break;
            case 3:
                _building = airfield;
                break;
            case 4:
                _building = navalYard;
                break;
            default:
                break;
        }
    }

    public void AddUnit(int unit)
    {
        if (!CheckCanPurchase()) return;

        // A unit outside 1 to 4 sets no flag, but the purchase is still charged and the event
        // still raised.
        switch (unit)
        {
            case 1:
                _building.recruit1 = true;
                break;
            case 2:
                _building.recruit2 = true;
                break;
            case 3:
                _building.recruit3 = true;
                break;
            case 4:
                _building.recruit4 = true;
                break;
        }

            if (unitUpgrade != null)
                unitUpgrade(_building._type);
    }

    public void AddWeapon(int unit)
    {
        if (!CheckCanPurchase()) return;

        // Same numbering as AddUnit, but it sets the build flags instead of the recruit flags.
        switch (unit)
        {
            case 1:
                _building.build1 = true;
                break;
            case 2:
                _building.build2 = true;
                break;
            case 3:
                _building.build3 = true;
                break;
            case 4:
                _building.build4 = true;
                break;
        }

            if (unitUpgrade != null)
                unitUpgrade(_building._type);
        
    }

    public void UpgradeMeleeArmor()
    {
        if (!CheckCanPurchase()) return;

        // The modifier compounds. For example, two purchases give 1.2 × 1.2 = 1.44 times the
        // starting value.
        Stats_Manager.singleton.meleeArmorModifier *= 1.2f;
        Stats_Manager.singleton.UpdateMeleeStats();
    }

    public void UpgradeMeleeWeapon()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.meleeWeaponModifier *= 1.2f;
        Stats_Manager.singleton.UpdateMeleeStats();
    }

    public void UpgradeRangedArmor()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.rangedArmorModifier *= 1.2f;
        Stats_Manager.singleton.UpdateRangedStats();
    }

    public void UpgradeRangedDistance()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.rangedDistanceModifer *= 1.5f;
        Stats_Manager.singleton.UpdateRangedStats();
    }

    public void UpgradeRangedReload()
    {
        if (!CheckCanPurchase()) return;

        // Each purchase multiplies the reload modifier by 0.8. For example, two purchases give
        // 0.64 of the starting value.
        Stats_Manager.singleton.rangedReloadModifer *= 0.8f;
        Stats_Manager.singleton.UpdateRangedStats();
    }

    public void UpgradeNPCWalk()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.npcWalk *= 1.2f;
        Stats_Manager.singleton.UpdateNPCStats();
    }

    public void UpgradeNPCRun()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.npcRun *= 1.2f;
        Stats_Manager.singleton.UpdateNPCStats();
    }

    public void UpgradeWoodCarry()
    {
        if (!CheckCanPurchase()) return;

        // Each carry and worker limit rises by one per purchase.
        Stats_Manager.singleton.maxWoodCarry += 1;
        Stats_Manager.singleton.UpdateLumberStats();
    }

    public void UpgradeStoneCarry()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.maxStoneCarry += 1;
        Stats_Manager.singleton.UpdateQuarryStats();
    }

    public void UpgradeMineralCarry()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.maxMineralCarry += 1;
        Stats_Manager.singleton.UpdateMineStats();
    }

    public void IncreaseMineWorkers()
    {
        if (!CheckCanPurchase()) return;


        Stats_Manager.singleton.maxMineWorkers += 1;
        Stats_Manager.singleton.UpdateMineStats();
    }

    public void IncreaseQuarryWorkers()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.maxQuarryWorkers += 1;
        Stats_Manager.singleton.UpdateQuarryStats();
    }

    public void IncreaseLumberWorkers()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.maxLMWorkers += 1;
        Stats_Manager.singleton.UpdateLumberStats();
    }

    public void IncreaseLumberRate()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.productionRateLM += 1;
        Stats_Manager.singleton.UpdateLumberStats();
    }

    public void IncreaseFlagRange()
    {
        if (!CheckCanPurchase()) return;

        // Each purchase adds a flat 25 to the flag range.
        Stats_Manager.singleton.flagRange += 25;
        Stats_Manager.singleton.UpdateFlagStats();
    }

    public void IncreaseBPRate()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.bpRate += 1;
        Stats_Manager.singleton.UpdateFlagStats();
    }

    public void UpgradeSeigeRange()
    {
        if (!CheckCanPurchase()) return;

        Stats_Manager.singleton.catVelocity *= 1.5f;
        Stats_Manager.singleton.UpdateSiegeStats();
    }

    public void UpgradeSeigeAccuracy()
    {
        if (!CheckCanPurchase()) return;

        // This assigns a fixed 1.2 instead of multiplying, so repeat purchases leave the accuracy
        // at 1.2.
        Stats_Manager.singleton.catAccuracy = 1.2f;
        Stats_Manager.singleton.UpdateSiegeStats();
    }

    private bool CheckCanPurchase()
    {
        // The node is marked bought only after the build points are taken, so a failed payment
        // leaves it purchasable. upgrade must be set before this runs.
        if (upgrade.canPurchaseThis && !upgrade.thisPurchased)
        {
            if(CheckCanAfford())
            {
                upgrade.thisPurchased = true;
                return true;
            }
        }
        return false;
    }

    private bool CheckCanAfford()
    {
        // Passing this check also takes the points and raises the price, so calling it completes
        // the payment.
        if (Enconomy_Manager.singleton.buildPoints >= cost)
        {
            Enconomy_Manager.singleton.buildPoints -= cost;
            UpdateCost();
            return true;
        }
        return false;
    }

    void UpdateCost()
    {
        // Scales the price, then rounds it to a multiple of 5. For example, 100 becomes 125, then
        // 156.25 rounds to 156 and then to 155, then 193.75 rounds to 194 and then to 195.
        cost = Mathf.RoundToInt(cost * costMultiplier);
        cost = Mathf.RoundToInt(cost / 5f) * 5;
        if (costText != null)
        {
            // The label shows the price of the next purchase, not the one just paid.
            costText.text = cost.ToString() + " BP";
        }
    }
}
