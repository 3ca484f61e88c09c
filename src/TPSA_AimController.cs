/*
 * After animation each frame, reads the camera's vertical aim value and, while Active, bends the
 * middle spine bone with it and turns the right hand toward the aim target. LateUpdate copies AimY
 * from PCamera, then runs the spine step before the hand step. The spine step scales one component
 * of the spine's local rotation and blends toward it. The hand step uses the player controller
 * cached in Awake from Character.
 */
using UnityEngine;


public class TPSA_AimController : MonoBehaviour
{
    [Range(-20f, 20f)]
    public float SpineRotationAdjust = 8.5f;
    public enum RotationAxis
    {
        X,Y,Z
    }
    public RotationAxis Spine1RotationAxis = RotationAxis.Z;
    public bool Active;
    public bool RotateTorso;
    public TPSA_PlayerCamera PCamera;
    public Transform Character;
    public Transform MiddleSpine;
    public Transform RightHand;
    public Transform AimTarget;
    public Quaternion RightHandRotationAdjust;
    float AimY;
    float Spine1Rotation;
    TPSA_PlayerController pController;

    void Start()
    {
    }

    void Awake()
    {
        if (pController == null)
        {
            pController = Character.gameObject.GetComponent<TPSA_PlayerController>();
        }
    }

    void LateUpdate()
    {
        if (PCamera == null)
        {
            return;
        }
        // AimY is refreshed before the Active check, so it stays current while aiming is off.
        AimY = PCamera.AimY;
        if (!Active)
        {
            return;
        }
        if (float.IsNaN(AimY))
        {
            return;
        }
        ProcessSpine1Rotation();
        ProcessRightHandRotation();                                 
    }

    bool isNaN(Quaternion q)
    {
        return float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w);
    }

    private float x = 0f;

    private float xSpeed = 1.0f;
    private float xMinLimit = -1.2f;
    private float xMaxLimit = +1.2f;

    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps only once: an angle below -360 gets 360 added a single time, then the result is
        // clamped to min and max.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    void ProcessSpine1Rotation()
    {
        // Aim ratio rounded to hundredths: AimY 10 with the default adjust of 8.5 gives 1.176...,
        // stored as 1.18.
        Spine1Rotation = AimY / SpineRotationAdjust;
        Spine1Rotation = Mathf.Round(Spine1Rotation * 100) / 100;
        if (float.IsNaN(Spine1Rotation))
        {
            // ignore        
        }
        else
        {
            // x accumulates and is clamped to ±1.2. It only changes the pose when RotateTorso is
            // set, where a third of it becomes the x component.
            x -= touchRotation.xRot * xSpeed * 0.01f;
            x = ClampAngle(x, xMinLimit, xMaxLimit);

            Quaternion spinerotation;
            if (RotateTorso)
            {
                spinerotation = new Quaternion(x/3f, MiddleSpine.localRotation.y, MiddleSpine.localRotation.z * Spine1Rotation, MiddleSpine.localRotation.w);
            }
            else
            {
                if (Spine1RotationAxis == RotationAxis.Z)
                {
                    spinerotation = new Quaternion(MiddleSpine.localRotation.x, MiddleSpine.localRotation.y, MiddleSpine.localRotation.z * Spine1Rotation, MiddleSpine.localRotation.w);
                }
                else if (Spine1RotationAxis == RotationAxis.Y)
                {
                    spinerotation = new Quaternion(MiddleSpine.localRotation.x, MiddleSpine.localRotation.y * Spine1Rotation, MiddleSpine.localRotation.z, MiddleSpine.localRotation.w);
                }
                else
                {
                    spinerotation = new Quaternion(MiddleSpine.localRotation.x * Spine1Rotation, MiddleSpine.localRotation.y, MiddleSpine.localRotation.z, MiddleSpine.localRotation.w);
                }
            }
            if (isNaN(spinerotation) == false)
            {
                // Each frame the spine moves halfway from its current local rotation toward the
                // scaled one. The step is skipped if any component came out NaN.
                MiddleSpine.localRotation = Quaternion.Lerp(MiddleSpine.localRotation, spinerotation, 0.5f);  
            }
        }
    }

    void ProcessRightHandRotation()
    {
        // Hand aiming is skipped while the weapon controller reports ReachMinimumDistance.
        if (!pController.PWController.ReachMinimumDistance)
        {
            Vector3 direction = AimTarget.position - RightHand.position;
            Quaternion rotation = Quaternion.LookRotation(direction);
            // Multiplying on the right applies the adjustment in the look rotation's own frame.
            rotation *= RightHandRotationAdjust;
            RightHand.rotation = rotation;
        }
    }
}
