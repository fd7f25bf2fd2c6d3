using UnityEngine;

/// <summary>
/// Локализованные шрифты
/// </summary>
public class LocalizatedFont : MonoBehaviour
{ }
