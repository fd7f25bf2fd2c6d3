/*
 * Turns a body transform for yaw and a child camera for pitch from the "H" and "Y" input axes each
 * frame, with a vertical angle cap and an optional yaw window set by LimitRotate. RotateTo and
 * RotateVerticalTo hand control to a coroutine that eases toward a point. While _rotateTo is set,
 * Update does nothing; the flag clears when the coroutine finishes or when CancelRotateTo runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRotate : MonoBehaviour {

    [SerializeField] private Transform _camera;
    [SerializeField] private float _rotationSpeed = 3.25f;

    [SerializeField] private float _verticalAngelLimit = 35;

    private Transform _originTransform;
    private bool _limited;
    private Vector2 _limitAngels;
    private Vector3 _preLimitDirection;

    private bool _rotateTo;

    private void Awake()
    {
        _originTransform = transform;
    }
	
	// Update is called once per frame
	void Update () {
        if (_rotateTo)
            return;

        var x = CnControls.CnInputManager.GetAxisRaw("H");
        var y = CnControls.CnInputManager.GetAxisRaw("Y");

        // Pitch comes from the camera and yaw from the body; positive vertical input lowers the
        // camera's local x angle, which tilts the view upward.
        var newRotation = new Vector3(_camera.localEulerAngles.x - (y * Time.deltaTime * _rotationSpeed), _originTransform.localEulerAngles.y + (x * Time.deltaTime * _rotationSpeed), 0);

        var forward = Quaternion.Euler(newRotation.x, newRotation.y, newRotation.z) * Vector3.forward;

        var projection = new Vector3(forward.x, 0, forward.z);

        // The second vector is just forward rebuilt, so this is the elevation of the new view
        // above the horizontal. For a pitch of 40 degrees it is 40, which exceeds the default 35
        // and keeps the current pitch instead.
        var angel = Vector3.Angle(projection, new Vector3(projection.x, forward.y, projection.z));

        if(angel > _verticalAngelLimit)
        {
            newRotation = new Vector3(_camera.eulerAngles.x, newRotation.y, 0);
        }

        if (_limited)
        {
            var preLimitAngel = Quaternion.LookRotation(_preLimitDirection).eulerAngles.y;
            // DeltaAngle gives the signed shortest yaw change since LimitRotate in -180..180,
            // clamped by limit.x on one side and limit.y on the other. With a start yaw of 90, a
            // new yaw of 150 and a limit of (30, 40), the change of 60 becomes 40, giving a yaw of
            // 130.
            var turned = Mathf.Clamp(Mathf.DeltaAngle(preLimitAngel, newRotation.y), -_limitAngels.x, _limitAngels.y);

            newRotation = new Vector3(_originTransform.eulerAngles.x, preLimitAngel + turned, 0);
        }

        _originTransform.localEulerAngles = new Vector3(_originTransform.localEulerAngles.x, newRotation.y, newRotation.z);
        _camera.localEulerAngles = new Vector3(newRotation.x, _camera.localEulerAngles.y, _camera.localEulerAngles.z);
    }

    public void LimitRotate(Vector2 limit)
    {
        _limitAngels = limit;
        // The yaw window is measured from the body's facing at the moment of this call.
        _preLimitDirection = transform.forward;
        _limited = true;
    }

    public void UnlimitRotate()
    {
        _limited = false;
    }

    public void ChangeRotateSpeed(float speed)
    {
        _rotationSpeed = speed;
    }

    public void RotateTo(Vector3 point, System.Action callback)
    {
        _rotateTo = true;

        StartCoroutine(RotateCorutine(point, callback));
    }

    public void RotateVerticalTo(Vector3 point, System.Action callback)
    {
        _rotateTo = true;

        StartCoroutine(RotateHeadCorutine(point, callback));
    }

    public void CancelRotateTo()
    {
        _rotateTo = false;
        // Stops every coroutine on this component, so a pending RotateTo or RotateVerticalTo
        // callback is never called.
        StopAllCoroutines();
    }

    private IEnumerator RotateCorutine(Vector3 point, System.Action callback)
    {
        var p = new Vector3(point.x, transform.position.y, point.z);

        var colliderDir = (p - transform.position).normalized;
        var camDir = (point - _camera.position).normalized;

        var colliderRotate = Quaternion.LookRotation(colliderDir);
        var cameraRotate = Quaternion.Euler(Quaternion.LookRotation(camDir).eulerAngles.x, 0, 0);

        var colliderTarget = colliderRotate * Vector3.forward;

        var dot = 0.0f;

        // Each frame slerps 4 * deltaTime of the remaining way until the body's forward is within
        // about 8 degrees of the target (dot 0.99). Only the body is tested, so the camera's pitch
        // stops wherever it has reached.
        while(dot < 0.99f)
        {
            dot = Vector3.Dot(transform.forward, colliderTarget);
            transform.rotation = Quaternion.Slerp(transform.rotation, colliderRotate, 4 * Time.deltaTime);
            _camera.localRotation = Quaternion.Slerp(_camera.localRotation, cameraRotate, 4 * Time.deltaTime);

            yield return null;
        }

        _rotateTo = false;
        callback();
    }

    private IEnumerator RotateHeadCorutine(Vector3 point, System.Action callback)
    {
        var camDir = (point - _camera.position).normalized;

        var cameraRotate = Quaternion.Euler(Quaternion.LookRotation(camDir).eulerAngles.x, 0, 0);

        var dot = 0.0f;

        while (dot < 0.99f)
        {
            dot = Vector3.Dot(_camera.localRotation * Vector3.forward, cameraRotate * Vector3.forward);
            _camera.localRotation = Quaternion.Slerp(_camera.localRotation, cameraRotate, 4 * Time.deltaTime);

            yield return null;
        }

        _rotateTo = false;
        callback();
    }

}
