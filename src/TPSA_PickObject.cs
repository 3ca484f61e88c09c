/*
 * Gives a pickable item's trigger volume a way to offer it to the player. When a collider with a
 * player controller enters, the interact image is shown, CanPickup is set and this object is
 * registered. Leaving undoes all three.
 */
using UnityEngine;

public class TPSA_PickObject : MonoBehaviour
{
    public TPSA_Object.Type Type;
    public TPSA_PickPosition.Position PickPosition;
    public TPSA_BulletType.Type BulletType;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public Texture Texture;
    public int Quantity = 1;
    public int Id;
    public bool ShowPickupMessage;
    private TPSA_PlayerController tpc;

    void Start()
    {
    }

    void OnTriggerEnter(Collider colider)
    {
        //send player a message that says "press space to pickup object"
        tpc = colider.GetComponent<TPSA_PlayerController>();
        // Colliders without a player controller are ignored on both enter and exit.
        if (tpc != null)
        {
            tpc.interactImage.enabled = true;
            tpc.CanPickup = true;
            tpc.SetPickObject(this);

        }

    }

    void OnTriggerExit(Collider colider)
    {
        //send player a message that says "leave"
        tpc = colider.GetComponent<TPSA_PlayerController>();
        if (tpc != null)
        {
            tpc.interactImage.enabled = false;
            tpc.CanPickup = false;
            tpc.SetPickObject(null);
        }
    }
}
