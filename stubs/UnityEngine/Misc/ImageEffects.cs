// Stand-in for Unity's engine: the standard-assets image effects on the camera. Nothing is drawn;
// the game only switches them on and off.
namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : UnityEngine.MonoBehaviour { }

    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
}
