using UnityEngine;

public class shaderGlow : MonoBehaviour
{
    public Color glowColor = Color.yellow;
}
