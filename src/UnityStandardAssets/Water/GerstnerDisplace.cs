using UnityEngine;

namespace UnityStandardAssets.Water
{
    /// <summary>
    /// Adds nothing of its own and inherits the keyword toggling from Displace.
    /// </summary>
    [ExecuteInEditMode] // Make mirror live-update even when not in play mode
    [RequireComponent(typeof(WaterBase))]
    public class GerstnerDisplace : Displace
    {
    }
}
