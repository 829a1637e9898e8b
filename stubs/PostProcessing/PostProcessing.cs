// Stand-in for the Post Processing Stack: a profile with bloom and antialiasing settings, and the
// camera behaviour that holds it. Nothing is rendered.
namespace UnityEngine.PostProcessing
{
    public class BloomModel
    {
        public struct BloomSettings
        {
            public float threshold;
        }

        public struct Settings
        {
            public BloomSettings bloom;
        }

        public Settings settings;
    }

    public class AntialiasingModel
    {
        public bool enabled;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public BloomModel bloom = new BloomModel ();
        public AntialiasingModel antialiasing = new AntialiasingModel ();

        internal override Object Copy ()
        {
            return new PostProcessingProfile
            {
                bloom = new BloomModel { settings = bloom.settings },
                antialiasing = new AntialiasingModel { enabled = antialiasing.enabled }
            };
        }
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
