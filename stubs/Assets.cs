// Stand-ins for the bought assets and outside services that src/ uses: the vehicle asset
// (RCC_Camera, RCC_CarControllerV3), the path-movement asset (SWS.splineMove), Unity's standard
// assets (AutoMoveAndRotate, WaterBase), TigerForge (only named by a using) and the ad service
// (AdManager). Only the members that src/ calls.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;

    // The camera follows playerCar.
    public void GetPlayerCar()
    {
        transform.position = playerCar.position;
    }
    void Update()
    {
        GetPlayerCar();
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool leftIndicatorOn, rightIndicatorOn, leftIndicatorOff, rightIndicatorOff;
}

// The ad service: it shows no ad here and says so in the log.
public class AdManager
{
    public static readonly AdManager Instance = new AdManager();

    public void ShowAdMobInterstitial()
    {
        Debug.Log("AdManager: interstitial asked for, no ad service here");
    }
}

namespace SWS
{
    // Moves its object along its path (here straight ahead, 5 units a second) unless paused.
    public class splineMove : MonoBehaviour
    {
        private bool paused;

        public void Pause()
        {
            paused = true;
        }
        public void Resume()
        {
            paused = false;
        }
        void Update()
        {
            if (!paused)
            {
                transform.position += new Vector3(0, 0, 5 * Time.deltaTime);
            }
        }
    }
}

namespace UnityStandardAssets.Utility
{
    // While enabled it walks its object toward target, 1 unit a second.
    public class AutoMoveAndRotate : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target != null)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime);
            }
        }
    }
}

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour { }
}

namespace TigerForge { }
