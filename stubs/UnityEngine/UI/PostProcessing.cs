// Stand-in for Unity: post-processing volume and profile holding ChromaticAberration and DepthOfField.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        private PostProcessProfile m_Profile;
        /// <summary>Created on first access, holding a ChromaticAberration and a DepthOfField.</summary>
        public PostProcessProfile profile
        {
            get
            {
                // Here a new profile already holds a ChromaticAberration and a DepthOfField, so
                // GetSetting finds both. Unity's getter copies only the shared profile's effects.
                if (m_Profile == null)
                {
                    m_Profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    m_Profile.settings.Add(ScriptableObject.CreateInstance<ChromaticAberration>());
                    m_Profile.settings.Add(ScriptableObject.CreateInstance<DepthOfField>());
                }
                return m_Profile;
            }
            set => m_Profile = value;
        }
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) return t;
            return null;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f };
    }

    [Serializable]
    public class FloatParameter
    {
        public float value;
    }
}
