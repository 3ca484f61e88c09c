/*
 * Manages the player's weapon slots: selecting and cycling through owned entries of the Weapons
 * array, firing the selected one and refilling it from bullet-box inventory items. Update follows
 * the player's aim state to resize the crosshair, zoom the camera for scoped weapons and copy the
 * inventory ammo count into the selected config, while LateUpdate measures the distance to
 * whatever the screen centre points at. Firing is driven from outside through WhileShooting, which
 * spends a bullet, spawns casing and muzzle effects, then dispatches to raycast, physics or
 * trajectory fire. CurrentSelectedWeapon, the IsSelected and HasWeapon flags, and the static carHp
 * counter are the state these paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[System.Serializable]
public class TPSA_WeaponController : MonoBehaviour
{
    /// <summary>
    /// UI image that OnGUI switches on only for a scoped weapon with ActivateScope set, and off
    /// whenever ActivateScope is false.
    /// </summary>
    public Image Scope;
    public TPSA_PlayerController PController;
    public GameObject gamemanager;
    /// <summary>
    /// One config per slot; the array index is the slot used by SelectWeaponByIndex and the cycling
    /// methods, while WeaponId is what SelectWeapon, the lookups and inventory matching use. Most
    /// loops read every entry directly, so entries are expected to be assigned.
    /// </summary>
    public TPSA_WeaponConfig[] Weapons;
    public Transform WeaponRoot;
    [HideInInspector]
    public TPSA_WeaponConfig CurrentSelectedWeapon;
    
    /// <summary>
    /// Distance from the character to the tagged object under the screen centre, or the full range
    /// when the ray hits nothing; recomputed in LateUpdate while aiming.
    /// </summary>
    public float DistanceToTarget = 800;
    /// <summary>
    /// True only when a tagged object is closer than MinimumDistanceToAim, as computed by
    /// CalculateDistance.
    /// </summary>
    public bool ReachMinimumDistance;
    public LayerMask ValidLayers;
    public bool ActivateScope;//激活瞄准镜
    public bool DrawCrosshair = true;//绘制目标
    /// <summary>
    /// Approximate time SmoothDamp takes to move crosshairCurretSize toward its target, the minimum
    /// while aiming and the maximum while firing.
    /// </summary>
    public float CrosshairSmoothTime = 0.04f;
    public float crosshairMaxSize = 120;
    public float crosshairMinSize = 80;
    [HideInInspector]
    public float crosshairAnimSpeed;
    public Texture Crosshair;
    public Texture ScopeTexture;
    /// <summary>
    /// Side length in pixels of the square crosshair drawn centred on screen.
    /// </summary>
    public float crosshairCurretSize;

    private GameObject go;
    /// <summary>
    /// Time before which the empty-gun sound and the random impact sound are held back; both paths
    /// share this one-second throttle.
    /// </summary>
    private float lastTimePlayedFX = 0;
    /// <summary>
    /// Next time a hit sound may play; RaycastFire sets it 0.3 seconds ahead.
    /// </summary>
    private float lastTimePlayedHit = 0;
    private RaycastHit currentRaycastHit;
    /// <summary>
    /// Camera field of view captured in Start and restored whenever the scope zoom ends.
    /// </summary>
    private float fieldOfViewOriginal;
    public float MinimumDistanceToAim = 3.2f;
    /// <summary>
    /// Bullet-box inventory entry cached for the selected weapon; Update refreshes it when the
    /// weapon id changes and UseBulletBox consumes it.
    /// </summary>
    private TPSA_InventoryItem inventoryItem;

    /// <summary>
    /// Static, so every instance shares it, and each Start resets it to 100.
    /// </summary>
    public static float carHp;


    /// <summary>
    /// Slot index last reached by cycling; used as the fallback when cycling runs off either end.
    /// </summary>
    private int lastweap;

    /// <summary>
    /// Filled in Start with every DamageManager present in the scene at that moment.
    /// </summary>
    public DamageManager[] enemy;
    private DamageManager enemyHp;
    private Rigidbody rbEnemy;

    public civiliansmovedie[] civilians;
    /// <summary>
    /// Most recent projectile spawned by PhysicsFire; FixedUpdate keeps pushing it while it stays
    /// active.
    /// </summary>
    private GameObject physicsObjects;
    /// <summary>
    /// PController must be assigned here, because the field of view lookup and DeactivateAllWeapons
    /// both read or write it.
    /// </summary>
    private void Start()
    {
        carHp = 100;

        gamemanager = GameObject.Find("GameManager");

        // Without a player camera fieldOfViewOriginal stays at its default of 0.
        if (PController.PCamera != null)
        {
            fieldOfViewOriginal = PController.PCamera.MCamera.GetComponent<Camera>().fieldOfView;
        }
        // Starts with nothing in hand, so CurrentSelectedWeapon is null and the player's weapon id
        // is 0 until something is selected.
        DeactivateAllWeapons();

        enemy = FindObjectsOfType<DamageManager>();
        // After the loop enemyHp holds the last DamageManager found, or stays null when there are
        // none.
        for (int i = 0; i < enemy.Length; i++)
        {
            enemyHp = enemy[i];

        }
    }

    private void LateUpdate()
    {
        if (PController == null)
        {
            return;
        }

        // Uses an 800-unit ray, matching DistanceToTarget's default; CalculateDistance itself
        // returns early unless the player aims with a weapon selected.
        CalculateDistance(800);
    }
    
    private void Update()
    {
        // While aiming the crosshair eases toward its minimum size, and a scoped weapon with
        // ActivateScope set zooms the camera to an 8 degree field of view; otherwise the original
        // view is restored.
        if(PController.IsAimed)
        {
            DrawCrosshair = true;
            crosshairCurretSize = Mathf.SmoothDamp (crosshairCurretSize, crosshairMinSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

            if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
				PController.PCamera.CameraObject.fieldOfView = 8.0f;
			else if(PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)				
				PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;			
        }
        else
        {
            // Leaving aim always cancels the scope, so the next aim starts unzoomed.
            ActivateScope = false;

            if(PController.PCamera != null)
                if (PController.PCamera.CameraObject.fieldOfView != fieldOfViewOriginal)
                    PController.PCamera.CameraObject.fieldOfView = fieldOfViewOriginal;
            
            DrawCrosshair = false;
        }

        // Keeps the weapon's BulletBoxCount equal to the quantity of its matching bullet-box item,
        // querying the inventory again only when the cached item is missing or belongs to another
        // weapon id; no matching item gives 0.
        if(CurrentSelectedWeapon != null)
        {
            if(inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)   
                inventoryItem = PController.PInventory.GetInventoryItemByType(TPSA_Object.Type.BulletBox, CurrentSelectedWeapon.WeaponId);            
            
            if(inventoryItem != null)            
                CurrentSelectedWeapon.BulletBoxCount = inventoryItem.Qtd;            
            else
                CurrentSelectedWeapon.BulletBoxCount = 0;           
        }
    }

    /// <summary>
    /// Pushes the last physics projectile along the firing point's forward axis on every physics
    /// step while it is active, with strength Power plus a random 1 to 49, so a Power of 100 gives
    /// 101 to 149 per step.
    /// </summary>
    private void FixedUpdate()
    {
        if(physicsObjects != null)
        {
            if(physicsObjects.activeSelf == true)
            {
                TPSA_PhysicsFireObject p = physicsObjects.GetComponent<TPSA_PhysicsFireObject>();

                if(p != null && CurrentSelectedWeapon != null)
                {
                    if(CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
                    {
                        p.SelfRigidBody.AddForce (CurrentSelectedWeapon.PhysicsFireObjectPosition.forward * (CurrentSelectedWeapon.Power + Random.Range(1, 50)));
                    }
                }
            }
        }
    }
    
    private void OnGUI()
    {
       // The scope image is turned off on every GUI event while the scope is inactive; it is
       // switched back on below only for a scoped weapon.
       if (ActivateScope == false)
        {
            Scope.enabled = false;
        }

        if(Crosshair == null || DrawCrosshair == false)
            return;
        
        Color _c = GUI.color;
        GUI.depth = 0;
        // Nothing is drawn while time has not advanced or while the game is paused with a
        // timeScale of 0.
        if(Time.time != 0 && Time.timeScale != 0)
        {
            if(ActivateScope == false)
            {                
                // The weapon's own crosshair overrides the default texture.
                Texture _texture = Crosshair;

                if(CurrentSelectedWeapon != null)
                {
                    if(CurrentSelectedWeapon.Crosshair != null)
                        _texture = CurrentSelectedWeapon.Crosshair;
                }

               

				// Half-transparent crosshair drawn as a square centred on screen; at 1920 by 1080
				// with size 80 its rect starts at (920, 500).
				GUI.color = new Color ( GUI.color.r,GUI.color.g, GUI.color.b,0.5f); 
				
				GUI.DrawTexture(new Rect(Screen.width/2 - (crosshairCurretSize * 0.5f), Screen.height/2 - (crosshairCurretSize * 0.5f), crosshairCurretSize, crosshairCurretSize), _texture, ScaleMode.ScaleToFit, true, 0);
            }

            // Restores the GUI colour so the alpha change does not carry over to later drawing.
            GUI.color = _c;

            if (CurrentSelectedWeapon != null && CurrentSelectedWeapon.UseScope && ActivateScope)
            {               
                Texture _texture = ScopeTexture;

                if(CurrentSelectedWeapon != null)
                {
                    if(CurrentSelectedWeapon.Scope != null)
                        _texture = CurrentSelectedWeapon.Scope;
                }

                Scope.enabled = true;
               
            }
        }
    }

    /// <summary>
    /// With no owned weapon, both cycling directions fall back to clearing the selection.
    /// </summary>
    public void SelectNextWeapon()
    {
        if(HasAnyWeapon())      
            WeaponsForward();
        else
            DeactivateAllWeapons();
    }
    
    public void SelectPrevWeapon()
    {
        if(HasAnyWeapon())                
            WeaponsBackward();            
        else        
            DeactivateAllWeapons();        
    }

    /// <summary>
    /// Does nothing without a current selection. From the selected slot it scans upward for the
    /// next owned slot, hiding the current model before selecting it; with owned slots 1 and 4 and
    /// slot 1 selected, the scan starts at 2 and stops at 4. When the current index is 8 or more it
    /// re-selects lastweap instead. The scan reads up to index 9, so the array is expected to hold
    /// at least ten entries.
    /// </summary>
    private void WeaponsForward()
    {
        if (HasWeaponSelected())
        {
            int _currentIndex = this.GetCurrentWeaponIndex();
            int _nextIndex = _currentIndex + 1;
          
            if (_nextIndex < 9)
            {
                for (int i = _nextIndex; i <= 9; i++)
                {
                    if (this.Weapons[i].HasWeapon)
                    {
                        this.DeactivateSelectedWeapon();
                        this.SelectWeaponByIndex(i);
                        lastweap = i;
                        break;
                        
                    }
                }
            }
            else
            {
                
                SelectWeaponByIndex(lastweap);

                

            }
        }
    }
    /// <summary>
    /// Scans downward from the slot below the current one for an owned slot, hiding the current
    /// model first. The previous index is clamped at 0, and when it ends up 0, meaning the current
    /// slot is 0 or 1, the scan is skipped and lastweap is re-selected.
    /// </summary>
    private void WeaponsBackward()
    {
        if (HasWeaponSelected())
        {
            int _currentIndex = this.GetCurrentWeaponIndex();
            int _prevIndex = _currentIndex - 1;

            if (_prevIndex < 0)
            {
                _prevIndex = 0;
            }
                

            if (_prevIndex > 0)
            {
                for (int i = _prevIndex; i >= 0; i--)
                {
                    if (this.Weapons[i].HasWeapon)
                    {
                        this.DeactivateSelectedWeapon();
                        this.SelectWeaponByIndex(i);
                        lastweap = i;
                        break;
                    }
                }
            }
            else
            {
                SelectWeaponByIndex(lastweap);
            }
        }
    }
    /// <summary>
    /// Turns a slot index into its WeaponId and selects it only if that slot is owned; it does not
    /// hide the previous model, which the cycling methods do beforehand.
    /// </summary>
    public void SelectWeaponByIndex(int weaponIndex)
    {
        if (HowManyWeaponsPlayerHas() == 0)
            return;
        
        if(Weapons[weaponIndex] != null)
        {            
            if(Weapons[weaponIndex].HasWeapon)
            {
                SelectWeapon(Weapons[weaponIndex].WeaponId);
            }
        }
    }

    /// <summary>
    /// Flags every config with the given id as selected and every other as unselected; for each
    /// match it passes the id, left-hand IK target and right-hand rotation adjust to the player
    /// controller and shows the model. Returns early only when no weapon is owned, and selects by
    /// id even if that config's HasWeapon is false.
    /// </summary>
    public void SelectWeapon(int weaponId)
    {              
        if (HowManyWeaponsPlayerHas() == 0)
            return;
        
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (this.Weapons[i].WeaponId == weaponId)
            {
                this.Weapons[i].IsSelected = true;

                this.CurrentSelectedWeapon = this.Weapons[i];

                PController.WeaponId = this.Weapons[i].WeaponId;

                PController.IKArmSolverLeft.Target = this.Weapons[i].LeftHandIK;

                PController.AimController.RightHandRotationAdjust = this.Weapons[i].RightHandRotationAdjust;

                this.ActivateSelectedWeapon();
               
            }
            else
            {
                this.Weapons[i].IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Returns the first config with the id, or null when none has it.
    /// </summary>
    public TPSA_WeaponConfig GetWeaponById (int id)
    {
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)        
            if (Weapons[i].WeaponId == id)
                return Weapons[i];
        
        return null;          
    }

    /// <summary>
    /// Returns the last slot that is both owned and selected, and 0 when none is, so 0 is also the
    /// answer when nothing is selected.
    /// </summary>
    public int GetCurrentWeaponIndex()
    {
        int _totalWeapons = this.Weapons.Length;
        int ret = 0;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (this.Weapons[i].HasWeapon && this.Weapons[i].IsSelected)
            {
                ret = i;
            }
        }
        return ret;
    }

    public bool HasAnyWeapon()
    {
        var ret = false;

        if (this.HowManyWeaponsPlayerHas() > 0)
            ret = true;
        
        return ret;
    }

    /// <summary>
    /// True when any config carrying the id is owned; every config with that id is checked.
    /// </summary>
    public bool HasWeaponId(int id)
    {
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (this.Weapons[i].WeaponId == id)
            {
                if (this.Weapons[i].HasWeapon)
                    return true;         
            }
        }
        return false;
    }
    
    /// <summary>
    /// True when an owned weapon with the id holds fewer bullets than its maximum, for example 12
    /// of 30.
    /// </summary>
    public bool HasWeaponIdAndNeedsToReload(int id)
    {
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (this.Weapons[i].WeaponId == id)
            {
                if (this.Weapons[i].HasWeapon)
                {
                    if(this.Weapons[i].BulletsLeft < this.Weapons[i].MaxBullets)
                        return true;
                }                    
            }
        }
        return false;
    }

    /// <summary>
    /// Counts owned slots; an empty array gives 0, which makes the selection methods return early.
    /// </summary>
    public int HowManyWeaponsPlayerHas()
    {
        var _weaponQuantity = 0;
        int _totalWeapons = this.Weapons.Length;

        if (_totalWeapons > 0)
        {
            for (int i = 0; i < _totalWeapons; i++)
            {
                if (this.Weapons[i].HasWeapon)               
                    _weaponQuantity++;                
            }
        }

        return _weaponQuantity;
    }

    /// <summary>
    /// Shows the selected weapon's model only if it is still flagged selected and currently hidden.
    /// </summary>
    public void ActivateSelectedWeapon()
    {
        if(CurrentSelectedWeapon != null)     
            if(CurrentSelectedWeapon.IsSelected && !CurrentSelectedWeapon.WeaponGM.activeSelf)            
                CurrentSelectedWeapon.WeaponGM.SetActive(true);
    }
    
    /// <summary>
    /// Hides the current model but leaves CurrentSelectedWeapon in place until another selection
    /// replaces it.
    /// </summary>
    public void DeactivateSelectedWeapon()
    {
        if(CurrentSelectedWeapon != null)
        {
            if (CurrentSelectedWeapon.IsSelected)
            {
                if (CurrentSelectedWeapon.WeaponGM.activeSelf)
                    CurrentSelectedWeapon.WeaponGM.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Hides each weapon model through its Weapon transform and clears selection state; slots with
    /// no config or no Weapon transform are skipped and keep their IsSelected flag. The player
    /// controller's weapon id is reset to 0.
    /// </summary>
    public void DeactivateAllWeapons()
    {
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (Weapons[i] == null)            
                continue;            
            if(Weapons[i].Weapon == null)            
                continue;
            
            Weapons[i].IsSelected = false;
            
            Weapons[i].Weapon.gameObject.SetActive(false);           
        }

        CurrentSelectedWeapon = null;
        PController.WeaponId = 0;
    }

    /// <summary>
    /// A weapon counts as selected only when CurrentSelectedWeapon exists and still has IsSelected
    /// set.
    /// </summary>
    public bool HasWeaponSelected()
    {
        if (this.CurrentSelectedWeapon != null)
            if (this.CurrentSelectedWeapon.IsSelected)
                return true;
        return false;
    }

    /// <summary>
    /// Clears ownership of the first owned config with the id; its model, IsSelected flag and
    /// CurrentSelectedWeapon are left as they are.
    /// </summary>
    public void DropWeapon(int id)
    {
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (this.Weapons[i].WeaponId == id)
            {
                if (this.Weapons[i].HasWeapon)
                {
                    this.Weapons[i].HasWeapon = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rotates the flash anchor by a random angle about its local z axis, adding to earlier
    /// rotations, so successive flashes differ; the spawned flash is then passed with the anchor to
    /// TPSA_Utils.SetParentToObject.
    /// </summary>
    private void createMuzzleFlash()
    {
        if (CurrentSelectedWeapon.MuzzleFlashPosition == null || CurrentSelectedWeapon.MuzzleFlash == null)
            return;

        CurrentSelectedWeapon.MuzzleFlashPosition.transform.localRotation *= Quaternion.Euler (0, 0, Random.Range(0, 360));

        Quaternion _rotation = CurrentSelectedWeapon.MuzzleFlashPosition.transform.rotation;
        Vector3 _position = CurrentSelectedWeapon.MuzzleFlashPosition.transform.position;

        var _go = Instantiate(CurrentSelectedWeapon.MuzzleFlash, _position, _rotation);

        TPSA_Utils.SetParentToObject (_go, CurrentSelectedWeapon.MuzzleFlashPosition);
    }

    /// <summary>
    /// Spawns a casing 0.2 units above the weapon with a random rotation and pushes it along the
    /// right axis of CapsulePosition, or of the weapon when that is unset, by CapsuleForce plus 1
    /// to 49; the casing prefab needs a Rigidbody.
    /// </summary>
    private void createCapsule()
    {
        if (CurrentSelectedWeapon.Capsule == null)
            return;

        var _capsule = Instantiate(CurrentSelectedWeapon.Capsule, CurrentSelectedWeapon.Weapon.position + new Vector3(0, 0.2f, 0), Random.rotation);
        
        if (CurrentSelectedWeapon.CapsulePosition == null)
        {
            _capsule.GetComponent<Rigidbody>().AddForce (CurrentSelectedWeapon.Weapon.right * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
        }
        else
        {
            _capsule.GetComponent<Rigidbody>().AddForce (CurrentSelectedWeapon.CapsulePosition.right * (CurrentSelectedWeapon.CapsuleForce + Random.Range(1, 50)));
        }
    }
   
    private void createBulletMark(RaycastHit hit)
    {
    }

    /// <summary>
    /// Fires one shot of the selected weapon, so the caller must ensure CurrentSelectedWeapon is
    /// set. With bullets left it grows the crosshair, plays the shot sound unless sound is off,
    /// spends a bullet, spawns casing and flash, then dispatches by FireType; with none left it
    /// plays the empty sound at most once per second.
    /// </summary>
    public void WhileShooting()
    {
        RaycastHit res;
		// Independent of ammo: while the player is firing, a ray from one unit above this object
		// along its forward axis sets the player's static hitted flag if it hits anything; scaling
		// the direction does not limit the ray, so its length is unbounded.
		if(PController.fire == true && Physics.Raycast(transform.position + Vector3.up * 1f,transform.forward * 50,out res))
			TPSA_PlayerController.hitted = true;

        if (CurrentSelectedWeapon.BulletsLeft > 0)
        {
            // Grows toward crosshairMaxSize while Update's aim branch shrinks it, so the crosshair
            // widens during bursts.
            crosshairCurretSize = Mathf.SmoothDamp (crosshairCurretSize, crosshairMaxSize, ref crosshairAnimSpeed, CrosshairSmoothTime);

            if(CurrentSelectedWeapon.ShootSound != null)
            {
                if(UIManager.issoundoff == false)
                TPSA_Utils.PlaySoundAtPosition (CurrentSelectedWeapon.ShootSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
                
            }
                CurrentSelectedWeapon.BulletsLeft--;
            createCapsule();
            createMuzzleFlash();

            if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Raycast)
            {
                RaycastFire();
            }
            else if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Physics)
            {
                PhysicsFire();
            }
            else if(CurrentSelectedWeapon.FireType == TPSA_FireType.Type.Trajectory)
            {
                TrajectoryFire();
            }
        }
        else
        {
            // lastTimePlayedFX is shared with the impact sound in RaycastFire, so either sound can
            // delay the other by up to a second.
            if (lastTimePlayedFX < Time.time)
            {
                lastTimePlayedFX = Time.time + 1;
                
                if(CurrentSelectedWeapon.NoBulletsSound != null)
                {
                    if(UIManager.issoundoff == false)
                    TPSA_Utils.PlaySoundAtPosition (CurrentSelectedWeapon.NoBulletsSound, CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.5f, CurrentSelectedWeapon.MuzzleFlashPosition, 1.0f);
                    
                }
            }
        }
    }

    public void WhileReloading()
    {
        // Reloading refills only through a bullet box; without a usable one nothing changes.
        UseBulletBox();
    }

    /// <summary>
    /// Refills the selected weapon only when the cached item belongs to it and has a positive
    /// quantity; one item is consumed through the inventory before the bullet count is set to
    /// MaxBullets.
    /// </summary>
    public void UseBulletBox()
    {
        if(inventoryItem == null || inventoryItem.Id != CurrentSelectedWeapon.WeaponId)       
            return;
        
        if(inventoryItem.Qtd <= 0)
            return;
        
        PController.PInventory.UseItem(inventoryItem.Name, inventoryItem.Id, TPSA_Object.Type.BulletBox);

        CurrentSelectedWeapon.BulletsLeft = CurrentSelectedWeapon.MaxBullets;
    }
    
    /// <summary>
    /// Refills the first owned weapon with the id without touching the inventory, and returns
    /// whether one was found.
    /// </summary>
    public bool UseBulletBox(int WeaponId)
    {
        int _totalWeapons = this.Weapons.Length;
        for (int i = 0; i < _totalWeapons; i++)
        {
            if (Weapons[i].WeaponId == WeaponId)
            {
                if (Weapons[i].HasWeapon)
                {
                    Weapons[i].BulletsLeft = Weapons[i].MaxBullets;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Grants and selects the first config with the id and returns it, or null for an unknown id;
    /// because HasWeapon is set just before, SelectWeapon's early return for zero owned weapons
    /// cannot trigger here.
    /// </summary>
    public TPSA_WeaponConfig PickUpWeapon(int weaponId)
    {
        foreach (TPSA_WeaponConfig _wc in Weapons)
        {
            if (_wc.WeaponId == weaponId)
            {
                _wc.IsSelected = true;
                _wc.HasWeapon = true;
                this.SelectWeapon(_wc.WeaponId);                
                return _wc;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first config using the bullet type, owned or not, without changing the
    /// selection.
    /// </summary>
    public TPSA_WeaponConfig SelectWeaponByType(TPSA_BulletType.Type tp)
    {
        foreach (TPSA_WeaponConfig _wc in Weapons)
            if (_wc.BulletType == tp)
                return _wc;
        
        return null;
    }

    /// <summary>
    /// Casts from the centre of the main camera's viewport against ValidLayers and records the
    /// distance from the character to the hit point, but only for a tagged collider; a miss records
    /// the full range. A hit on an untagged collider leaves DistanceToTarget at its previous value.
    /// With the default MinimumDistanceToAim of 3.2, a tagged target 2.5 away sets
    /// ReachMinimumDistance and one 4 away clears it.
    /// </summary>
    private void CalculateDistance(float _range)
    {        
        if(!PController.IsAimed || CurrentSelectedWeapon == null)
            return;
        
        if(CurrentSelectedWeapon.MuzzleFlashPosition == null)
            return;
        
        RaycastHit _hit;
        // Uses Camera.main, whereas the firing methods use the player's camera object.
        Ray _ray = Camera.main.ViewportPointToRay (new Vector3(0.5f, 0.5f, 0));

        var _hasObject = false;

        if (Physics.Raycast(_ray, out _hit, _range, this.ValidLayers))
        {
            if (_hit.collider != null)
            {                
                if (_hit.collider.tag != null)
                {
                    if (_hit.collider.tag != string.Empty)
                    {
                        if (_hit.collider.tag != "Untagged")
                        {
                            _hasObject = true;
                            this.DistanceToTarget = Vector3.Distance(_hit.point, PController.AimController.Character.position);
                        }
                    }
                }              
            }
        }
        else
        {
            _hasObject = false;
            this.DistanceToTarget = _range;
        }
        
        if (DistanceToTarget > 0 && DistanceToTarget < MinimumDistanceToAim && _hasObject)
            ReachMinimumDistance = true;        
        else
            ReachMinimumDistance = false;
    }
   
    /// <summary>
    /// Spawns the effect at the hit point with its up axis along the surface normal and parents it
    /// to the hit transform, so it moves with what was hit.
    /// </summary>
    private GameObject InstantiateParticle(RaycastHit hit, GameObject particle)
    {
        Quaternion _rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        Vector3 _position = hit.point;

        var _part = Instantiate(particle, _position, _rotation);
        _part.transform.parent = hit.transform;
        return _part;
    }

    /// <summary>
    /// Builds damage info from the caller's hit with an empty ray, sends it to gm's collider, then
    /// spawns the particle chosen for its tag. gm must carry a Collider and a weapon must be
    /// selected.
    /// </summary>
    public void MeleeAttack(GameObject gm, RaycastHit hit)
    {
        TPSA_Damage _damage = new TPSA_Damage();
        _damage.hit = hit;
        _damage.collider = gm.GetComponent<Collider>();
        _damage.ray = new Ray();
        _damage.Damage = CurrentSelectedWeapon.Damage;
        _damage.Power = CurrentSelectedWeapon.Power;
        
        //Sends damage information to the collider hitted
        gm.GetComponent<Collider>().SendMessageUpwards("ReceiveDamage", _damage, SendMessageOptions.DontRequireReceiver);
        
        GameObject _part = TPSA_HitParticle.Instance.SelectHitParticle(gm.GetComponent<Collider>().tag);
        
        if (_part != null)
            InstantiateParticle(hit, _part);
    }

    /// <summary>
    /// Casts BulletPerShot rays from the player camera, each offset from the screen centre by a
    /// random amount up to Accuracy on both viewport axes; with Accuracy 0.02 each ray leaves
    /// between 0.48 and 0.52. Every hit within ShootRange can lower enemy or civilian health
    /// directly, damage the car and push a rigidbody, and tagged colliders also get effects, sounds
    /// and a ReceiveDamage message.
    /// </summary>
    private void RaycastFire()
    {
        if(!HasWeaponSelected())
            return;
        
        for (int i = 0; i < CurrentSelectedWeapon.BulletPerShot; i++)
        {
            RaycastHit _hit;
            Ray _ray = PController.PCamera.CameraObject.ViewportPointToRay (new Vector3(0.5f + (Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy)), 0.5f + (Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy)), 0));
            
            if (Physics.Raycast(_ray, out _hit, CurrentSelectedWeapon.ShootRange))
            {
                // Points from the hit back toward the muzzle, so the force of minus Power times
                // this vector pushes the hit object away from the shooter.
                Vector3 _direction = -(_hit.point - CurrentSelectedWeapon.MuzzleFlashPosition.position).normalized;

                
                // Enemy and civilian damage is applied unless the enemy hit already reports isDead.
                DamageManager _hitEnemy = _hit.collider.GetComponent<DamageManager>();
                if (_hitEnemy == null || _hitEnemy.isDead == false)
                {
                    if (_hit.collider.tag == "Enemy")
                    {
                        _hitEnemy.hp -= CurrentSelectedWeapon.Damage;
                    }
                    else if (_hit.collider.tag == "Civilian")
                    {
                        civiliansmovedie civiliansmovetaken = _hit.collider.GetComponent<civiliansmovedie>();
                        civiliansmovetaken.civHp -= CurrentSelectedWeapon.Damage;
                    }
                }

                // Each hit on a car-tagged collider removes 10 from the shared carHp, so ten hits
                // reach 0. That hit plays the Explosion-tagged particle system, pushes and
                // unconstrains the rigidbody of the object found by the car tag, enables emission,
                // destroys that object after 5 seconds and plays a sound.
                if(carHp > 0 && _hit.collider.tag == "car")
                {
                    carHp -= 10;
                    if(carHp <= 0)
                    {
                        GameObject.FindGameObjectWithTag("Explosion").GetComponent<ParticleSystem>().Play();
                        ParticleSystem.EmissionModule e = GameObject.FindGameObjectWithTag("Explosion").GetComponent<ParticleSystem>().emission;

                        GameObject.FindGameObjectWithTag("car").GetComponent<Rigidbody>().AddForce(500, 500, 500);
                        
                        GameObject.FindGameObjectWithTag("car").GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                        e.enabled = true;
                        Destroy(GameObject.FindGameObjectWithTag("car"),5);
                        SoundManager.Instance.GorillaFire2AttackSound();
                    }
                }
                if (_hit.rigidbody)                
                    _hit.rigidbody.AddForceAtPosition(-CurrentSelectedWeapon.Power * _direction, _hit.point);

                if (_hit.collider != null)
                {
                    if (_hit.collider.tag != null)
                    {
                        if (_hit.collider.tag != string.Empty)
                        {
                            if (_hit.collider.tag != "Untagged")
                            {
                                // _r runs from 0 to 5, so the random impact sound is considered on
                                // two of six hits and is still limited to once per second.
                                var _r = Random.Range(0, 6);

                                if (_r == 0 || _r == 3 || _r == 6)
                                {
                                    if (lastTimePlayedFX < Time.time)
                                    {
                                        lastTimePlayedFX = Time.time + 1;

                                        TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectRandomFxAudio(), _hit.point, 1f, _hit.transform, 1.0f);
                                    }
                                }

                                // The impact particle and hit sound are both chosen from the
                                // collider's tag; the hit sound plays at most once every 0.3
                                // seconds.
                                GameObject _part = TPSA_HitParticle.Instance.SelectHitParticle (_hit.collider.tag);
                                if (_part != null)
                                    InstantiateParticle (_hit, _part);

                                if (lastTimePlayedHit < Time.time)
                                {
                                    lastTimePlayedHit = Time.time + 0.3f;

                                    TPSA_Utils.PlaySoundAtPosition(TPSA_Sounds.Instance.SelectHitAudio(_hit.collider.tag), _hit.point, 1f, _hit.transform, 1.6f);

                                }

                                // ReceiveDamage carries the hit, collider, fired ray, Damage and
                                // Power to any receiver on the collider's object or its parents;
                                // objects without a receiver are ignored.
                                TPSA_Damage _damage = new TPSA_Damage();
                                _damage.hit = _hit;
                                _damage.collider = _hit.collider;
                                _damage.ray = _ray;
                                _damage.Damage = CurrentSelectedWeapon.Damage;
                                _damage.Power = CurrentSelectedWeapon.Power;
                                _hit.collider.SendMessageUpwards("ReceiveDamage", _damage, SendMessageOptions.DontRequireReceiver);
                            }
                        }
                    }                   
                }
            }
        }
    }

    /// <summary>
    /// Needs both a projectile prefab and its spawn point. The damage info carries only Damage and
    /// Power, with an empty hit and no collider. The spawned projectile gets a non-kinematic,
    /// non-trigger body and is stored in physicsObjects so FixedUpdate keeps pushing it.
    /// </summary>
    private void PhysicsFire()
    {
        if(CurrentSelectedWeapon.PhysicsFireObject != null)
            if(CurrentSelectedWeapon.PhysicsFireObjectPosition != null)
            {
                TPSA_Damage _damage = new TPSA_Damage();
                _damage.hit = new RaycastHit();
                _damage.collider = null;
                _damage.ray = new Ray();
                _damage.Damage = CurrentSelectedWeapon.Damage;
                _damage.Power = CurrentSelectedWeapon.Power;
                
                RaycastHit _hit;
                Ray _ray = PController.PCamera.CameraObject.ViewportPointToRay (new Vector3(0.5f + (Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy)), 0.5f + (Random.Range (-CurrentSelectedWeapon.Accuracy, CurrentSelectedWeapon.Accuracy)), 0));
                    
                Physics.Raycast(_ray, out _hit, CurrentSelectedWeapon.ShootRange);

                var _physicObject = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
                    
                TPSA_PhysicsFireObject _physic = _physicObject.GetComponent<TPSA_PhysicsFireObject>();
                _physic.DamageInformation = _damage;
                
                Rigidbody _rigidBody = _physicObject.GetComponent<Rigidbody>();
                _rigidBody.isKinematic = false;
                _rigidBody.GetComponent<Collider>().isTrigger = false;

                physicsObjects = _physicObject;
            }
    }

    /// <summary>
    /// Requires PhysicsFireObject and its position to be set. Unlike PhysicsFire, the projectile is
    /// not stored for FixedUpdate: its velocity is zeroed and then set in one step to the player
    /// controller's GetStartingVelocity, which VelocityChange applies regardless of mass.
    /// </summary>
    private void TrajectoryFire()
    {
        TPSA_Damage _damage = new TPSA_Damage();
        _damage.hit = new RaycastHit();
        _damage.collider = null;
        _damage.ray = new Ray();
        _damage.Damage = CurrentSelectedWeapon.Damage;
        _damage.Power = CurrentSelectedWeapon.Power;
                
        var _physicObject = Instantiate(CurrentSelectedWeapon.PhysicsFireObject, CurrentSelectedWeapon.PhysicsFireObjectPosition.position, CurrentSelectedWeapon.PhysicsFireObjectPosition.rotation);
                    
        TPSA_PhysicsFireObject _physic = _physicObject.GetComponent<TPSA_PhysicsFireObject>();
        _physic.DamageInformation = _damage;
                
        Rigidbody _rigidBody = _physicObject.GetComponent<Rigidbody>();
        _rigidBody.isKinematic = false;
        _rigidBody.GetComponent<Collider>().isTrigger = false;
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.AddForce(PController.GetStartingVelocity(), ForceMode.VelocityChange);
    }
    
}
