/*
 * Component type for city decoration effects, declaring no behaviour of its own.
 */
using UnityEngine;

public class CityDecorationVFX : MonoBehaviour
{
}
