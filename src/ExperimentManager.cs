/*
 * Static flags for experimental features, shared across the game without needing an instance.
 */
using UnityEngine;

public class ExperimentManager : MonoBehaviour
{

    public static bool CoinLootExplosion = true;
    public static bool CoinLootAnimation = true;
    public static bool EnableBulletTimeCamera = false;
}
