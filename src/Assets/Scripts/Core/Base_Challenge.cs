/*
 * Holds a challenge's start, completion and timing state, and grades a finished run against its
 * time limits.
 */
using UnityEngine;

public class Base_Challenge : MonoBehaviour
{
    //Started By ChallengeManager
    public bool start;
    public string challengeName;
    //Completion Flags
    public bool complete;
    public bool silverComplete;
    public bool goldComplete;
    //Time Limits
    public float timeLimitSilver;
    public float timeLimitGold;
    public float timeSinceStart;
    public int sceneNumber = 4;
    public float timeLimit = Mathf.Infinity;

    /// <summary>
    /// Gold is checked before silver, and both use strict less-than. With limits of 60 and 120, a
    /// 90-second run is silver and a run of exactly 60 is not gold.
    /// </summary>
    public virtual CompleteType CheckForComplete()
    {
        if (!start)
        {
            return CompleteType.incomplete;
        }
        if (complete)
        {
            if (timeSinceStart < timeLimitGold)
            {
                goldComplete = true;
                return CompleteType.gold;
            }
            if (timeSinceStart < timeLimitSilver)
            {
                silverComplete = true;
                return CompleteType.silver;
            }
            return CompleteType.complete;
        }
        return CompleteType.incomplete;
    }
}
