using CnControls;
using UnityEngine;

/// <summary>
/// Walks the player's body by the move joystick at the speed set by ChangeSpeed; PlayerRotate does the looking.
/// Disabling the component stops the walking.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class FirstPersonController : MonoBehaviour
{
    /// <summary>
    /// Joystick tilt from which the player walks at full speed.
    /// </summary>
    private const float FullTilt = 0.95f;

    [SerializeField] private float _speed;

    private CharacterController _characterController;

    /// <summary>
    /// True while the joystick is pushed to full tilt, so the player moves at full speed.
    /// </summary>
    public bool IsMaxSpeed { get; set; }

    private void Awake()
    {
        _characterController = GetComponent<CharacterController>();
    }

    public void ChangeSpeed(float speed)
    {
        _speed = speed;
    }

    private void Update()
    {
        var input = new Vector2(CnInputManager.GetAxisRaw("Horizontal"), CnInputManager.GetAxisRaw("Vertical"));
        if (input.magnitude > 1)
        {
            input = input.normalized;
        }

        IsMaxSpeed = input.magnitude >= FullTilt;

        var direction = transform.right * input.x + transform.forward * input.y;
        _characterController.Move(new Vector3(direction.x, 0, direction.z) * _speed * Time.deltaTime);
    }
}
