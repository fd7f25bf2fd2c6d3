/*
 * Makes the object wander around its starting local position. Each frame it moves at _speed toward
 * a target point. Once close to the target, it picks a new point inside a circle of radius
 * _sizeMultiplayer, shifted by _offset.
 */
using System;
using UnityEngine;

public class Random2DMovement : MonoBehaviour
{
    [SerializeField]
    private float _speed = 2;
    [SerializeField]
    private float _sizeMultiplayer = 10;
    [SerializeField]
    private Vector2 _offset = Vector2.zero;

    private Vector2 _startPoint;
    private Vector2 _randomPoint;

    private void Awake()
    {
        _startPoint = transform.localPosition;
        _randomPoint = _startPoint + UnityEngine.Random.insideUnitCircle;
    }
    private void MoveToRandom()
    {
        // A squared distance under 0.1 means the target is within about 0.32 units. The first
        // target, set in Awake, uses radius 1 and no offset.
        if ((_randomPoint - (Vector2)transform.localPosition).sqrMagnitude < 0.1f)
        {
            _randomPoint = _startPoint + UnityEngine.Random.insideUnitCircle * _sizeMultiplayer + _offset;
        }
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _randomPoint, _speed * Time.deltaTime);
    }
    private void Update()
    {
        MoveToRandom();
    }
}
