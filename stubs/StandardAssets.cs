// Stand-in for Unity's Standard Assets: the camera blur only holds its aperture; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : UnityEngine.Component
    {
        public float aperture;
    }
}

// Only a using directive names this namespace; a namespace from another assembly needs a type to be seen.
namespace UnityStandardAssets.Cameras
{
    internal class Unused
    {
    }
}
