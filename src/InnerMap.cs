/*
 * Gives the minimap's inner image a cached RectTransform and a circular radius derived from it.
 */
using UnityEngine;

[AddComponentMenu("MiniMap/Inner map")]
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class InnerMap: MonoBehaviour{

    RectTransform _innerMapRect;
    public RectTransform InnerMapRect{
        get{
            if(!_innerMapRect){
                _innerMapRect = GetComponent<RectTransform>();
            }
            return _innerMapRect;
        }
    }

    public float getMapRadius(){
        Vector3[] fourCornersArray = new Vector3[4];
        InnerMapRect.GetLocalCorners(fourCornersArray);
        float radius ;
        // Corner 0 is the bottom-left corner relative to the pivot; the smaller of its absolute
        // coordinates is the radius, e.g. a centred 200×100 rect gives (-100,-50) and radius 50.
        if(Mathf.Abs(fourCornersArray[0].x) < Mathf.Abs(fourCornersArray[0].y)){
            radius = Mathf.Abs(fourCornersArray[0].x);
        }else{
            radius = Mathf.Abs(fourCornersArray[0].y);
        }
        return radius;
    }
}
