/*
 * Exposes a minimap marker container's RectTransform, fetched on first access and cached;
 * RequireComponent keeps one present.
 */
using UnityEngine;

[AddComponentMenu("MiniMap/Marker Group")]
[RequireComponent(typeof(RectTransform))]
public class MarkerGroup: MonoBehaviour{

    RectTransform _rectTransform;
    public RectTransform MarkerGroupRect{
        get{
            if(!_rectTransform){
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }
}
