// Stand-in for the CN Controls mobile joystick and touchpad as this project changed them (OnDragJoystic,
// OnRotate). The host's event system calls OnDrag and OnPointerUp; a drag sets the axis values and raises the
// event, and letting go sets them back to zero.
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

    /// <summary>A control that drives two named axes.</summary>
    public abstract class AxisControl : MonoBehaviour
    {
        public string HorizontalAxisName;
        public string VerticalAxisName;

        protected void SetAxes(Vector2 value)
        {
            CnInputManager.SetAxis(HorizontalAxisName, value.x);
            CnInputManager.SetAxis(VerticalAxisName, value.y);
        }

        public void OnPointerUp(PointerEventData eventData) => SetAxes(Vector2.zero);
    }

    /// <summary>The stick is as far out as the drag from its centre, up to MovementRange (full tilt).</summary>
    public class SimpleJoystick : AxisControl
    {
        public float MovementRange = 50f;

        public event Action OnDragJoystic;

        public SimpleJoystick()
        {
            HorizontalAxisName = "Horizontal";
            VerticalAxisName = "Vertical";
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            var tilt = (eventData.position - (Vector2)transform.position) / MovementRange;
            SetAxes(tilt.magnitude > 1 ? tilt.normalized : tilt);
            OnDragJoystic?.Invoke();
        }
    }

    /// <summary>The axes follow the finger's movement since the last drag event.</summary>
    public class Touchpad : AxisControl
    {
        public event Action OnRotate;

        public Touchpad()
        {
            HorizontalAxisName = "H";
            VerticalAxisName = "Y";
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            SetAxes(eventData.delta);
            OnRotate?.Invoke();
        }
    }
}
