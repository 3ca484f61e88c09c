/*
 * Each frame, one finger that first touches down inside a screen region is tracked, and its
 * movement since the last frame is turned into rotation amounts published through the static xRot
 * and yRot. Movement is scaled down when aiming and further when the scope is active. Touches from
 * other fingers are ignored until the tracked finger ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class touchRotation : MonoBehaviour {
    private Vector2 touch;
    public static float xRot;
    public static float yRot;
    /// <summary>
    /// -1 means no finger is tracked; any other value is the id whose moves drive rotation.
    /// </summary>
    private int fingerId = -1;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Cleared every frame so the statics read zero on frames without tracked movement.
        xRot = 0;
        yRot = 0;
        //タッチを検知
        foreach (Touch t in Input.touches)
        {
            // Covers x from 25% to 85% of the screen width and y from 0.1 to 60% of the height.
            if (new Rect(
            (Screen.width * 0.25f), 0.1f,       // x, y
            (Screen.width * 0.6f), (Screen.height * 0.6f)      // width, height
            ).Contains(t.position)
                )
            {
                if (t.phase == TouchPhase.Began)
                {
                    //最初のタッチのみ
                    if (fingerId == -1)
                    {
                        touch = t.position;
                        fingerId = t.fingerId;
                    }
                }
                //2本目以降のタッチを無視
                else if (fingerId == t.fingerId && t.phase == TouchPhase.Moved)
                {
                    Vector2 delta = t.position - touch;
                    touch = t.position;
                    //エイム時
                    if (TPSA_PlayerController.aim)
                    {
                        // Example: delta.x of 40 px at timeScale 1 gives 1 here, 0.4 when scoped,
                        // and 20 otherwise.
                        xRot = delta.x / 2f * Time.timeScale * 0.05f;
                        yRot = delta.y / 2f * Time.timeScale * 0.05f;
                    }
                    //スコープ時
                    else if (GameObject.FindGameObjectWithTag("Player").GetComponent<TPSA_WeaponController>().ActivateScope)
                    {
                        xRot = delta.x / 2f * Time.timeScale * 0.02f;
                        yRot = delta.y / 2f * Time.timeScale * 0.02f;
                    }
                    else
                    {
                        xRot = delta.x / 2f * Time.timeScale;
                        yRot = delta.y / 2f * Time.timeScale * 0.03f;
                    }
                }
            }
            // This sits outside the region check, so lifting the tracked finger anywhere frees
            // tracking.
            if (fingerId == t.fingerId)
            {
                //タッチを離した時
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    touch = Vector2.zero;
                    fingerId = -1;
                }
            }
        }
	}
}
