/*
 * Moves a UI image so it follows a world object on screen, placing it slightly above the target
 * and keeping it inside the canvas rectangle. Init must run first because it supplies the target,
 * camera and canvas. After Init, every frame projects the target into canvas space and then clamps
 * the result, but only while the target lies in front of the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pointer : MonoBehaviour
{
    private Camera _camera = null;

    private Image _snapImg = null;

    private RectTransform _snapRect = null;

    private GameObject _snapGO = null;
    private Canvas _canvas = null;
    private RectTransform _canvasRect = null;

    /// <summary>
    /// Canvas size in canvas units, read once in Init; a later resize of the canvas does not reach
    /// the clamp.
    /// </summary>
    private float width = 0;
    private float height = 0;

    private bool _inited = false;

    public void Init(GameObject snapGO, Camera camera, Canvas canvas)
    {
        _snapGO = snapGO;
        _snapImg = GetComponent<Image>();
        _snapRect = _snapImg.rectTransform;
        _canvas = canvas;
        _canvasRect = canvas.gameObject.GetComponent<RectTransform>();
        _camera = camera;

        width = _canvasRect.rect.width;
        height = _canvasRect.rect.height;
        _inited = true;
    }

    private void Update()
    {
        // If the target is behind the camera the pointer is not updated at all, so it stays at its
        // last position.
        if (_inited && ValidateDirection())
        {
            Snap();
            BoundsSnap();
            ValidateDirection();
        }
    }

    private void Snap()
    {
        // Projects a point 0.25 world units above the target. Dividing by scaleFactor turns pixels
        // into canvas units: with scale 2, screen point (800, 400) gives anchored position (400,
        // 200).
        Vector3 screenPos = _camera.
            WorldToScreenPoint(new Vector3(_snapGO.transform.position.x,
            _snapGO.transform.position.y + 0.25f, _snapGO.transform.position.z));
        _snapImg.rectTransform.anchoredPosition = screenPos / _canvas.scaleFactor;
    }

    private bool ValidateDirection()
    {
        Vector3 direction = _snapGO.transform.position - _camera.transform.position;
        float dot = Vector3.Dot(direction.normalized, _camera.transform.forward);
        // The 0.01 margin also rejects targets lying almost exactly sideways to the camera's view.
        return dot > 0.01f;
    }

    private void BoundsSnap()
    {
        // Clamps each axis into [0, width] and [0, height]: with width 1080, x = 1200 becomes
        // 1080, and y = -30 becomes 0.
        Vector2 snapPos = _snapRect.anchoredPosition;
        float x = snapPos.x;
        float y = snapPos.y;

        if (snapPos.x > width)
        {
            x = width;
        }
        else if (snapPos.x < 0)
        {
            x = 0;
        }

        if (snapPos.y > height)
        {
            y = height;
        }
        else if (snapPos.y < 0)
        {
            y = 0;
        }

        _snapRect.anchoredPosition = new Vector3(x, y, 0);
    }
}
