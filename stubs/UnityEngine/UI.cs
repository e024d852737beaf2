// Stand-in for Unity's UI, event and TextMeshPro parts (not the real packages): state only, no
// rendering. Player.cs delivers taps and drags to the handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>A copy whose listeners on objects are pointed by map at their copies, as Instantiate needs.</summary>
        internal UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate listener in listeners)
            {
                object target = map(listener.Target);
                copy.listeners.Add(ReferenceEquals(target, listener.Target) ? listener : Delegate.CreateDelegate(listener.GetType(), target, listener.Method));
            }
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate listener in listeners.ToArray())
                listener.DynamicInvoke(args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => InvokeAll();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        Sprite overriding;
        public float fillAmount = 1f;

        /// <summary>Reads as the sprite shown: the override when set, else the sprite.</summary>
        public Sprite overrideSprite
        {
            get => overriding != null ? overriding : sprite;
            set => overriding = value;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// This Button implements no pointer handler, so nothing here raises onClick or reads
    /// interactable; Unity's Button handles clicks itself and invokes onClick only when active and
    /// interactable.
    /// </summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
