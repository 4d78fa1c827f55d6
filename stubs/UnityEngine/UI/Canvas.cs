// Stand-in for UnityEngine.Canvas and CanvasGroup: a UI root, and a group's alpha and interaction switches.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                NotifyChildren();
            }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set
            {
                if (m_IgnoreParentGroups == value) return;
                m_IgnoreParentGroups = value;
                NotifyChildren();
            }
        }

        // A group that stops interaction changes what the selectables under it allow when it comes or goes.
        private void OnEnable()
        {
            if (!m_Interactable) NotifyChildren();
        }

        private void OnDisable()
        {
            if (!m_Interactable) NotifyChildren();
        }

        private void NotifyChildren()
        {
            if (gameObject == null) return;
            foreach (UIBehaviour b in GetComponentsInChildren<UIBehaviour>(true)) b.CanvasGroupChanged();
        }
    }
}
