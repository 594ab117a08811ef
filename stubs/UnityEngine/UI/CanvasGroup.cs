// Stand-in for Unity: CanvasGroup, the alpha and interaction flags of a UI subtree.
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Component
    {
        [SerializeField] private float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Math.Clamp(value, 0f, 1f);
        }
    }
}
