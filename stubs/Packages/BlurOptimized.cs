// Stand-in for the standard-assets blur image effect (namespace UnityStandardAssets.ImageEffects): only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
