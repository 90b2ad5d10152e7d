// Stand-in for UnityEngine.UI: Graphic (mesh rebuilt through BaseMeshEffect), Text, Image, RawImage,
// Selectable, Button, Toggle, ToggleGroup, InputField, VertexHelper and UIVertex. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// UIVertex holds only a position here, while Unity's UIVertex also carries color, normal,
    /// tangent and texture coordinates.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
    }

    // Quads of four vertices, each drawn as the triangles (0, 1, 2) and (2, 3, 0).
    public class VertexHelper
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(i => verts[i]));
        }
        internal void AddQuad(float x0, float y0, float x1, float y1)
        {
            int n = verts.Count;
            foreach (var p in new[] { (x0, y0), (x0, y1), (x1, y1), (x1, y0) })
                verts.Add(new UIVertex { position = new Vector3(p.Item1, p.Item2, 0) });
            indices.AddRange(new[] { n, n + 1, n + 2, n + 2, n + 3, n });
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] bool dirty;
        [NonSerialized] List<UIVertex> mesh = new List<UIVertex>();

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;
        // The vertices of the last rebuild (what Unity would hand to the canvas renderer).
        public IReadOnlyList<UIVertex> meshVertices => mesh;

        // The mesh is rebuilt once, at the start of the next frame, as the canvas does before drawing.
        public virtual void SetVerticesDirty()
        {
            if (dirty) return;
            dirty = true;
            Engine.Post(Rebuild);
        }

        void Rebuild()
        {
            dirty = false;
            if (!IsActive()) return;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect e in GetComponents<BaseMeshEffect>())
                if (e.enabled) e.ModifyMesh(vh);
            mesh = vh.verts;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.AddQuad(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        protected override void OnEnable() => SetVerticesDirty();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// Glyphs have a fixed size of 10 by 20 here, while Unity takes their size from the font
        /// and the font size.
        /// </summary>
        const float CharWidth = 10, LineHeight = 20;
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set { value ??= ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }

        // One quad per character, the line breaks included.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float x = 0, y = 0;
            foreach (char ch in m_Text)
            {
                vh.AddQuad(x, y - LineHeight, x + CharWidth, y);
                if (ch == '\n') { x = 0; y -= LineHeight; } else x += CharWidth;
            }
        }
    }

    /// <summary>
    /// The stub always builds the base Graphic's single quad, whatever the sprite or fillAmount,
    /// while Unity's Image builds its mesh from the sprite and, for a filled image, cuts it by
    /// fillAmount.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set { if (ReferenceEquals(m_Sprite, value)) return; m_Sprite = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set { if (ReferenceEquals(m_Texture, value)) return; m_Texture = value; SetVerticesDirty(); } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable;
        /// <summary>
        /// Pointer down and up do nothing here, while Unity's Selectable selects the object and
        /// changes its transition state on them.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick => m_OnClick;

        /// <summary>
        /// The stub takes a click from any pointer button, and eventData may be null, while Unity's
        /// Button ignores clicks that are not of the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // onValueChanged fires only on a change. A toggle of an active group that allows no switch-off stays
        // on when it is the group's last toggle on.
        public new bool isOn { get => m_IsOn; set => Set(value, true); }  // hides the core's internal MonoBehaviour.isOn

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.RegisterToggle(this);
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (m_IsOn == value && sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        /// <summary>
        /// As with Button here, the pointer button is not checked, while Unity's Toggle reacts only
        /// to left clicks.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);

        // The given toggle is the group's one toggle on: it is set on and every other is switched off.
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !toggles.Contains(toggle))
                throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
            if (!toggle.isOn)
            {
                toggle.Set(true, sendCallback);
                return;
            }
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.Set(false, sendCallback);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Setting text raises no event here, because the stub has no onValueChanged, while Unity's
        /// InputField raises onValueChanged when its text changes.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
