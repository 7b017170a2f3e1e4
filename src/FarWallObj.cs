/*
 * Exposes the sprite renderer that FarWallNull tints on each clone.
 */
using UnityEngine;

public class FarWallObj : MonoBehaviour
{
    public SpriteRenderer sprite;
}
