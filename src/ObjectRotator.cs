/*
 * Spins the object about its chosen local axes every frame. With randomizing on, Awake gives each
 * chosen axis a random starting angle, and each enable may flip the spin direction.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    [SerializeField]
    private bool _randomizeStartRotation = true;
    [SerializeField]
    private float _rotationSpeed;
    [SerializeField]
    private bool _x;
    [SerializeField]
    private bool _y;
    [SerializeField]
    private bool _z;

    private Transform _transform;

    private void OnEnable()
    {
        if (_randomizeStartRotation)
        {
            _rotationSpeed = Random.Range(0, 2) == 0 ? -_rotationSpeed : _rotationSpeed;
        }
    }
    void Awake()
    {
        _transform = transform;
        if (_randomizeStartRotation)
        {
            _transform.Rotate(_x ? Random.Range(0, 360) : 0, _y ? Random.Range(0, 360) : 0, _z ? Random.Range(0, 360) : 0);
        }
    }
    void LateUpdate()
    {
        // The rate is _rotationSpeed × 10 degrees per second; for example, a speed of 3 turns 30
        // degrees per second on each chosen axis.
        _transform.Rotate(_x ? _rotationSpeed * Time.deltaTime * 10 : 0, _y ? _rotationSpeed * Time.deltaTime * 10 : 0, _z ? _rotationSpeed * Time.deltaTime * 10 : 0);
    }


}
