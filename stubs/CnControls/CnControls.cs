// Stand-in for the CN Controls mobile joystick and touchpad as this project changed them (OnDragJoystic,
// OnRotate). The host's event system calls OnDrag and OnPointerUp; a drag sets the axes and raises the event.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public static class CnInputManager
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        static CnInputManager() => FrameLoop.OnReset += _axes.Clear;

        public static float GetAxisRaw(string axisName) => _axes.TryGetValue(axisName, out var value) ? value : 0;

        internal static void SetAxis(string axisName, float value) => _axes[axisName] = value;
    }

    /// <summary>The stick is as far out as the drag from its centre, up to MovementRange (full tilt).</summary>
    public class SimpleJoystick : MonoBehaviour
    {
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        public event Action OnDragJoystic;

        public void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            var tilt = (eventData.position - (Vector2)transform.position) / MovementRange;
            if (tilt.magnitude > 1) tilt = tilt.normalized;
            CnInputManager.SetAxis(HorizontalAxisName, tilt.x);
            CnInputManager.SetAxis(VerticalAxisName, tilt.y);
            OnDragJoystic?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CnInputManager.SetAxis(HorizontalAxisName, 0);
            CnInputManager.SetAxis(VerticalAxisName, 0);
        }
    }

    /// <summary>The axes follow the finger's movement since the last drag event.</summary>
    public class Touchpad : MonoBehaviour
    {
        public float Sensitivity = 1f;
        public string HorizontalAxisName = "H";
        public string VerticalAxisName = "Y";

        public event Action OnRotate;

        public void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            CnInputManager.SetAxis(HorizontalAxisName, eventData.delta.x * Sensitivity);
            CnInputManager.SetAxis(VerticalAxisName, eventData.delta.y * Sensitivity);
            OnRotate?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CnInputManager.SetAxis(HorizontalAxisName, 0);
            CnInputManager.SetAxis(VerticalAxisName, 0);
        }
    }
}
