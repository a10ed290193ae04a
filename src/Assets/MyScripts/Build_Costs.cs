/*
 * Keeps the resource cost of each buildable asset and raises it as more of that asset exist.
 * prices holds one asset's lumber, stone, mineral and build-point cost, a cap for each, an
 * existence count and a growth rate. Build_Costs is a scene singleton holding one prices object
 * per asset, picked by name strings. RegisterNum changes an asset's count, and the next GetPrices
 * for that name applies one inflation step before returning the shared prices object, so callers
 * read costs that already reflect the latest count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Serializable so each asset's costs can be edited in the Build_Costs Inspector. Range only bounds
/// the Inspector slider; values assigned from code are not clamped to it.
/// </summary>
[System.Serializable]
public class prices
{
    [Range(0,100)]
    public int lumber;
    [Range(0, 100)]
    public int lumberMax;
    [Range(0,100)]
    public int stone;
    [Range(0,100)]
    public int stoneMax;
    [Range(0,100)]
    public int minerals;
    [Range(0,100)]
    public int mineralsMax;
    [Range(0,500)]
    public int bp;
    [Range(0,500)]
    public int bpMax;

    /// <summary>
    /// Running total of the amounts passed to Build_Costs.RegisterNum for this asset.
    /// </summary>
    public int numExists;
    /// <summary>
    /// Value of numExists at the last inflation step; PriceInflation compares against it so each
    /// change of count raises prices once.
    /// </summary>
    public int numPrevExist;
    
    [Range(1,3)]
    public float growthRate = 1.5f;

    /// <summary>
    /// Starts every cost and cap at 1, so with these defaults inflation never moves a price: 1 *
    /// 1.5 floors back to 1, and the cap is also 1.
    /// </summary>
    public prices()
    {
        lumber = 1;
        lumberMax = lumber;
        stone = 1;
        stoneMax = stone;
        minerals = 1;
        mineralsMax = minerals;
        bp = 1;
        bpMax = bp;
    }

    /// <summary>
    /// Applies one growth step to all four costs, flooring each to an int and clamping it to its
    /// cap, then records the count it reacted to.
    /// </summary>
    public void PriceInflation()
    {
        // Skips when nothing exists or the count hasn't changed since the last step, so repeated
        // lookups without a new registration don't keep raising prices. Any change counts, a
        // decrease as well as an increase.
        if (numExists == 0 || numExists == numPrevExist)
        {
            return;
        }
        // FloorToInt truncates the product: with growth 1.5 and a cap of 10, lumber goes 4, 6, 9,
        // then 13, which the cap below brings down to 10.
        lumber = Mathf.FloorToInt(lumber * growthRate);
        stone = Mathf.FloorToInt(stone * growthRate);
        minerals = Mathf.FloorToInt(minerals * growthRate);
        bp = Mathf.FloorToInt(bp * growthRate);

        // Caps are applied after the multiply, so a cost at or above its cap ends each step
        // exactly at the cap.
        if (lumber > lumberMax)
        {
            lumber = lumberMax;
        }
        if (minerals > mineralsMax)
        {
            minerals = mineralsMax;
        }
        if (stone > stoneMax)
        {
            stone = stoneMax;
        }
        if (bp > bpMax)
        {
            bp = bpMax;
        }
        numPrevExist = numExists;
    }
    
}



/// <summary>
/// Each public prices field is filled in the Inspector; the name strings in the two switches below
/// choose among them.
/// </summary>
public class Build_Costs : MonoBehaviour
{
    static Build_Costs s_singleton;

    public prices catapult;
    public prices ballista;
    public prices bombDepot;
    public prices npc;
    public prices ammoDepot;
    public prices flag;
    public prices warehouse;
    public prices mine;
    public prices quarry;
    public prices fireTrap;
    public prices plagueTrap;
    public prices fletcher;
    public prices campfire;
    public prices workShop;
    public prices ammo;
    public prices bomb;
    public prices barracks;
    public prices brick;
    public prices constructionYard;


    /// <summary>
    /// Lazily finds an active Build_Costs in the scene and caches it; while none exists it returns
    /// null and the search repeats on every access.
    /// </summary>
    public static Build_Costs singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<Build_Costs>();
            }
            return s_singleton;
        }
    }

    /// <summary>
    /// Maps a name string to its prices entry, runs its inflation step, then returns the object
    /// this component holds, so any change a caller makes alters the stored costs. Matching is
    /// exact and case-sensitive: "Ballista" matches, "ballista" doesn't.
    /// </summary>
    public prices GetPrices(string asset)
    {
        switch (asset)
        {
            case "Catapult":
                {
                    AdjustPrices(catapult);
                    return catapult;
                }
            case "Ballista":
                {
                    AdjustPrices(ballista);
                    return ballista;
                }
            case "BombDepot":
                {
                    AdjustPrices(bombDepot);
                    return bombDepot;
                }
            case "NPC Generic": 
            case "NPC":
                {
                    AdjustPrices(npc);
                    return npc;
                }
            case "AmmoDepot":
                {
                    AdjustPrices(ammoDepot);
                    return ammoDepot;
                }
            case "Flag_Generic":
            case "Flag":
                {
                    AdjustPrices(flag);
                    return flag;
                }
            case "Warehouse":
                {
                    AdjustPrices(warehouse);
                    return warehouse;
                }
            case "WorkShop":
                {
                    AdjustPrices(workShop);
                    return workShop;
                }
            case "Mine":
                {
                    AdjustPrices(mine);
                    return mine;
                }
            case "Quarry":
                {
                    AdjustPrices(quarry);
                    return quarry;
                }
            case "Fire Trap":
                {
                    AdjustPrices(fireTrap);
                    return fireTrap;
                }
            case "Plague Trap":
                {
                    AdjustPrices(plagueTrap);
                    return plagueTrap;
                }
            case "Fletcher":
                {
                    AdjustPrices(fletcher);
                    return fletcher;
                }
            case "CampFire":
                {
                    AdjustPrices(campfire);
                    return campfire;
                }
            case "ammo":
                {
                    AdjustPrices(ammo);
                    return ammo;
                }
            case "bomb":
                {
                    AdjustPrices(bomb);
                    return bomb;
                }
            case "Barracks":
                {
                    AdjustPrices(barracks);
                    return barracks;
                }
            case "Construction Yard":
                {
                    AdjustPrices(constructionYard);
                    return constructionYard;
                }
            case "Brick":
                {
                    AdjustPrices(brick);
                    return brick;
                }
            // Unknown names return null without logging, so callers must check for it.
            default:
                return null;
        }
    }
    /// <summary>
    /// Adds numToAdd, which may be negative, to the named asset's count; the next GetPrices for
    /// that asset reacts to it. Names with no case here, for example "ammo" or "Brick", fall to the
    /// default and leave every count unchanged.
    /// </summary>
    public void RegisterNum(string asset, int numToAdd)
    {
        switch (asset)
        {
            case "Catapult":
                {
                    catapult.numExists += numToAdd;
                    break;
                }
            case "Ballista":
                {
                    ballista.numExists += numToAdd;
                    break;
                }
            case "BombDepot":
                {
                    bombDepot.numExists += numToAdd;
                    break;
                }
            case "NPC":
                {
                    npc.numExists += numToAdd;
                    break;
                }
            case "AmmoDepot":
                {
                    ammoDepot.numExists += numToAdd;
                    break;
                }
            case "Flag":
                {
                    flag.numExists += numToAdd;
                    break;
                }
            case "Warehouse":
                {
                    warehouse.numExists += numToAdd;
                    break;
                }
            case "WorkShop":
                {
                    workShop.numExists += numToAdd;
                    break;
                }
            case "Mine":
                {
                    mine.numExists += numToAdd;
                    break;
                }
            case "Quarry":
                {
                    quarry.numExists += numToAdd;
                    break;
                }
            case "Fire Trap":
                {
                    fireTrap.numExists += numToAdd;
                    break;
                }
            case "Plague Trap":
                {
                    plagueTrap.numExists += numToAdd;
                    break;
                }
            case "Fletcher":
                {
                    fletcher.numExists += numToAdd;
                    break;
                }
            case "CampFire":
                {
                    campfire.numExists += numToAdd;
                    break;
                }
            case "Barracks":
                {
                    barracks.numExists += numToAdd;
                    break;
                }
            case "Construction Yard":
                {
                    constructionYard.numExists += numToAdd;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// The single point where a lookup triggers inflation; every GetPrices branch goes through it.
    /// </summary>
    void AdjustPrices(prices item)
    {
        item.PriceInflation();
    }
}
