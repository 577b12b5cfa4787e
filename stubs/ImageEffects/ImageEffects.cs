// Stand-in for the standard image effects (UnityStandardAssets.ImageEffects): camera components
// that keep their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity, chromaticAberration, blur;
    }
    public class ScreenOverlay : MonoBehaviour
    {
        public float intensity;
        public Texture2D texture;
    }
}
