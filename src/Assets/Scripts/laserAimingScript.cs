/*
 * Holds one flag, hasShot, for the laserAiming prefab built in Scenes.
 */
using UnityEngine;

public class laserAimingScript : MonoBehaviour
{
    public bool hasShot;
}
