/*
 * Inspector-set settings for a map element: the prefab, an origin offset, the spacing between
 * elements and a light colour.
 */
using UnityEngine;

public class MapData : MonoBehaviour
{
    public GameObject MapElement;
    public float OriginOffset;
    public float DistanceBetweenElements = 10f;
    public Color LightColor = Color.white;
}
