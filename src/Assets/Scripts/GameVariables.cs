/*
 * Holds damage tuning values in static fields, so every instance and caller shares them. The
 * instance property MaxDamageDist reads and writes the same static field.
 */
using UnityEngine;

public class GameVariables : MonoBehaviour {


	public static float maxDamageDist = 5f;
    public static float explodeDamMod = 1f;

    public float MaxDamageDist
    {
        get { return maxDamageDist; }
        set { maxDamageDist = value; }
    }

    public static float ExlodeDamMod
    {
        get { return explodeDamMod; }
        set { explodeDamMod = value; }
    }


}
