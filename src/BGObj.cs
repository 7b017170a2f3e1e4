/*
 * Holds sprite renderers, a sprite mask and materials set in the Inspector, with no behaviour.
 */
using UnityEngine;

public class BGObj : MonoBehaviour
{
    public SpriteRenderer[] spriteRenderer;
    public SpriteMask lightMask;
    public Material[] material;
}
