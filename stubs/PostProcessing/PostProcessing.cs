// Stand-in for Unity's Post Processing Stack v2 (renderer effects): holds the settings, renders nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Holds effect settings. PostProcessVolume.profile returns the serialized profile itself,
    /// where the package gives each volume its own copy.
    /// </summary>
    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing,
            SubpixelMorphologicalAntialiasing,
            TemporalAntialiasing
        }

        public Antialiasing antialiasingMode;
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        [SerializeField]
        private PostProcessProfile volumeProfile;

        // Never null: a volume without a profile gets an empty one.
        public PostProcessProfile profile
        {
            get
            {
                if (volumeProfile == null)
                {
                    volumeProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                }
                return volumeProfile;
            }
            set { volumeProfile = value; }
        }
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        // Host call: puts an effect in the profile.
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            // This adds duplicates, unlike the package, which throws when that effect type is
            // already in the profile.
            T effect = ScriptableObject.CreateInstance<T>();
            settings.Add(effect);
            return effect;
        }

        public bool TryGetSettings<T>(out T outSettings) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings effect in settings)
            {
                T match = effect as T;
                if (match != null)
                {
                    outSettings = match;
                    return true;
                }
            }
            outSettings = null;
            return false;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }
}
