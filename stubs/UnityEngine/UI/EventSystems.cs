// Stand-in for Unity uGUI (UnityEngine.EventSystems): UIBehaviour, EventSystem, event data, handler interfaces, ExecuteEvents — plain, in-memory.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// The event system is stored but never exposed; Unity's BaseEventData also offers
    /// selectedObject and Use(), which are absent here.
    /// </summary>
    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// This holds no pointer state such as position or button, unlike Unity's PointerEventData.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public MoveDirection moveDir { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove((AxisEventData)d);

        // Calls functor on every handler of type T on target whose component is active and enabled (plain components always).
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            int handled = 0;
            foreach (var c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                functor(handler, eventData);
                handled++;
            }
            return handled > 0;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        GameObject m_CurrentSelected;
        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool sendNavigationEvents { get; set; } = true;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { base.OnEnable(); s_EventSystems.Add(this); }
        protected override void OnDisable() { s_EventSystems.Remove(this); base.OnDisable(); }

        // Stands in for the input module activating: the first selected object gets selected.
        protected override void Start()
        {
            base.Start();
            if (m_CurrentSelected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Can't select " + selected + " while another selection is under way."); return; }
            if (selected == m_CurrentSelected) return;
            alreadySelecting = true;
            try
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }
    }

    // Stand-in for the input module on the scene's EventSystem: Return submits the selected object, the up and down
    // arrows move the selection along the Selectable's navigation or, without one, to the previous/next interactable
    // Selectable under the same parent; the left and right arrows send the selected object a move (a slider steps its
    // value).
    public class StandaloneInputModule : UIBehaviour
    {
        void Update()
        {
            var es = EventSystem.current;
            var selected = es != null ? es.currentSelectedGameObject : null;
            if (selected == null) return;
            // Up and down change the selection directly and never go through a move event; Unity's
            // input module sends a move event in every direction, and Selectable handles it by
            // navigating.
            if (Input.GetKeyDown(KeyCode.Return)) ExecuteEvents.Execute(selected, new BaseEventData(es), ExecuteEvents.submitHandler);
            else if (Input.GetKeyDown(KeyCode.DownArrow)) Move(es, selected, 1);
            else if (Input.GetKeyDown(KeyCode.UpArrow)) Move(es, selected, -1);
            else if (Input.GetKeyDown(KeyCode.LeftArrow)) ExecuteEvents.Execute(selected, new AxisEventData(es) { moveDir = MoveDirection.Left }, ExecuteEvents.moveHandler);
            else if (Input.GetKeyDown(KeyCode.RightArrow)) ExecuteEvents.Execute(selected, new AxisEventData(es) { moveDir = MoveDirection.Right }, ExecuteEvents.moveHandler);
        }

        static void Move(EventSystem es, GameObject selected, int step)
        {
            var s = selected.GetComponent<UnityEngine.UI.Selectable>();
            if (s == null) return;
            // The navigation mode is ignored and a set link is always followed; Unity follows
            // selectOnUp and selectOnDown only in Explicit mode and otherwise searches by screen
            // position.
            var next = step > 0 ? s.navigation.selectOnDown : s.navigation.selectOnUp;
            if (next == null && s.transform.parent != null)
            {
                var all = s.transform.parent.GetComponentsInChildren<UnityEngine.UI.Selectable>();
                for (int i = System.Array.IndexOf(all, s) + step; next == null && i >= 0 && i < all.Length; i += step)
                    if (all[i].IsInteractable()) next = all[i];
            }
            if (next != null && next.IsInteractable()) es.SetSelectedGameObject(next.gameObject);
        }
    }
}
