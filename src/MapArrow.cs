/*
 * Turns a minimap arrow by assigning a world rotation to its RectTransform, which is looked up
 * once and cached.
 */
using UnityEngine;

[AddComponentMenu("MiniMap/Map arrow")]
public class MapArrow : MonoBehaviour{

    RectTransform _arrowRect;
    public RectTransform ArrowRect{
        get{
            if(!_arrowRect){
                _arrowRect = GetComponent<RectTransform>();
                // Logs the missing component; the getter still returns null.
                if(!_arrowRect){
                    Debug.LogError("RectTransform not found. MapArrow script must by attached to an Image.");
                }
            }
            return _arrowRect;
        }
    }

    public void rotate(Quaternion quat){
        ArrowRect.rotation = quat;
    }

}
