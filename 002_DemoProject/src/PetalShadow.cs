/*
 * An empty MonoBehaviour that declares no fields or methods, so it adds no behaviour.
 */
using UnityEngine;

public class PetalShadow : MonoBehaviour
{
}
