/*
 * Declares an empty serializable MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace EVROVIO {
    [System.Serializable]
    public class GroupPathing : MonoBehaviour {



    }
}
