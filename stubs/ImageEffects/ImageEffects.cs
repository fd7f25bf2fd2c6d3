// Stand-in for the Standard Assets image effects: camera components that keep their settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndGrain : MonoBehaviour
    {
        public float generalIntensity = 0.5f;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour { }

    public class ScreenOverlay : MonoBehaviour
    {
        public float intensity = 1f;
    }
}
