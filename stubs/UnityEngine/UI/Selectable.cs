// Stand-in for UnityEngine.UI.Selectable, ColorBlock, SpriteState and AnimationTriggers: the interactable state and its colour tint.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The tint follows only interactable and pointer down or up, so unlike Unity there is no
    /// hover, selection or navigation, and Highlighted is never reached. The transition, sprite
    /// state and animation triggers are stored but never used. The target graphic can't be set from
    /// outside: Awake takes the Graphic on the same object.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }

        public float colorMultiplier { get; set; }

        public float fadeDuration { get; set; }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }

        public Sprite pressedSprite { get; set; }

        public Sprite disabledSprite { get; set; }
    }

    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";

        public string highlightedTrigger { get; set; } = "Highlighted";

        public string pressedTrigger { get; set; } = "Pressed";

        public string disabledTrigger { get; set; } = "Disabled";
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition
        {
            ColorTint
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        private bool m_Interactable = true;
        private bool isPointerDown;
        private Graphic targetGraphic;

        public Transition transition { get; set; }

        // Unity's default colours.
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
            pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
            disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };

        public SpriteState spriteState { get; set; }

        public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();

        // A change goes through DoStateTransition, as in Unity.
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                DoStateTransition(currentSelectionState, false);
            }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!m_Interactable) return SelectionState.Disabled;
                return isPointerDown ? SelectionState.Pressed : SelectionState.Normal;
            }
        }

        private void Awake()
        {
            if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
        }

        private void OnEnable()
        {
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        private void OnDisable()
        {
            isPointerDown = false;
            Tint(Color.white, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Normal: tint = colors.normalColor; break;
                case SelectionState.Highlighted: tint = colors.highlightedColor; break;
                case SelectionState.Pressed: tint = colors.pressedColor; break;
                default: tint = colors.disabledColor; break;
            }
            Tint(tint * colors.colorMultiplier, instant);
        }

        private void Tint(Color targetColor, bool instant)
        {
            if (targetGraphic != null) targetGraphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            if (isActiveAndEnabled && m_Interactable) DoStateTransition(currentSelectionState, false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            if (isActiveAndEnabled && m_Interactable) DoStateTransition(currentSelectionState, false);
        }
    }
}
