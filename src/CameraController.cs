/*
 * Drives the first-person camera each frame while the game state is InGame. Mouse input either
 * turns the view, with yaw on the parent transform and pitch on this transform, or spins the held
 * or observed object around the camera's axes. Separately, it applies a vertical head-bob from the
 * player's horizontal movement. It also steers an HDRP depth-of-field override so focus follows
 * the object in hand, or an observed object that blocks movement. Start pulls the shared GameData
 * and PlayerData from the Toolbox and resolves the DepthOfField override from the scene settings
 * Volume; if either is missing the component disables itself, so Update is no longer called.
 */
using Data;
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Pitch limit in degrees on either side of level, applied in UpdateWithoutObject and
    /// UpdateWithGrabbable.
    /// </summary>
    public float limitAngle = 80.0f;
    /// <summary>
    /// Default bob tuning: offset is the resting local height of the camera, bobbingAmount the peak
    /// swing around it, and bobbingSpeed the phase step per frame, scaled by walk speed.
    /// </summary>
    public CameraController.HeadBobbingData headBobbingData = new CameraController.HeadBobbingData
    {
        bobbingSpeed = 0.1f,
        bobbingAmount = 0.1f,
        offset = 0.8f,
    };

    [Serializable]
    public struct HeadBobbingData
    {
        public float bobbingSpeed;
        public float bobbingAmount;
        public float offset;

        /// <summary>
        /// Running phase fed to Mathf.Sin; reset to zero whenever the player did not move
        /// horizontally since the last frame.
        /// </summary>
        [HideInInspector] public float timer;
        /// <summary>
        /// Player position from the previous HeadBobbing call, used to get this frame's
        /// displacement.
        /// </summary>
        [HideInInspector] public Vector3 lastPlayerPosition;
    }

    [Serializable]
    public struct DepthOfFieldData
    {
        public GameObject sceneSettings;

        [HideInInspector] public Volume volume;
        [HideInInspector] public DepthOfField depthOfField;
        /// <summary>
        /// Target focus distance that UpdateFocus eases toward; written only while depth of field
        /// is active, so it keeps its last value otherwise.
        /// </summary>
        [HideInInspector] public float hitDistance;

        /// <summary>
        /// Lerp factor per second for focus; 0 freezes the focus distance, and larger values
        /// converge faster.
        /// </summary>
        [Range(0.0f, 10.0f)]
        public float focusSpeed;
    }

    private Data.GameData gameData;
    private Data.PlayerData playerData;
    private Camera mainCamera;
    private ScriptableObjects.FieldOfViewParameter parameter;

    /// <summary>
    /// Degrees of object rotation per unit of mouse input when spinning a held or observed object.
    /// </summary>
    [SerializeField]
    private float turnSpeed;

    public DepthOfFieldData depthOfFieldData;

    void Start()
    {
        gameData = Toolbox.Instance.Get<GameData>();
        playerData = Toolbox.Instance.Get<PlayerData>();
        mainCamera = Camera.main;

        // Checked first because the Volume and override lookups below dereference sceneSettings.
        if (!depthOfFieldData.sceneSettings)
        {
            Debug.LogWarning($"No SceneSettings given in DepthOfFieldController ({gameObject.name}).");
            enabled = false;
            return;
        }

        depthOfFieldData.volume = depthOfFieldData.sceneSettings.GetComponent<Volume>();
        // TryGet leaves depthOfField null when the profile has no DepthOfField override, which the
        // check below catches.
        depthOfFieldData.volume.profile.TryGet(out depthOfFieldData.depthOfField);

        if (!depthOfFieldData.depthOfField)
        {
            Debug.LogWarning($"No DepthOfField found in the given SceneSettings of DepthOfFieldController ({gameObject.name}).");
            enabled = false;
        }
    }

    void Update()
    {
        // Free look runs when nothing is in hand and either no object is observed, or the observed
        // one allows movement and the right button is up. Otherwise objects are rotated, unless a
        // grabbable is held, in which case UpdateWithGrabbable decides by the right button.
        if (gameData.state == GameData.State.InGame)
        {
            if (!playerData.ObjectInHand && (!playerData.CurrentObservable || (playerData.CurrentObservable.observableData.allowPlayerMovement && !Input.GetMouseButton(1))))
                UpdateWithoutObject();
            else if (!playerData.HaveGrabbableInHand)
                UpdateWithObject();
            else
                UpdateWithGrabbable();
        }

        // Head bobbing and depth of field run in every game state, not only InGame.
        if (!gameData.inCredits)
            HeadBobbing();

        DepthOfField();
    }

    void HeadBobbing()
    {
        Vector3 playerPosition = playerData.Player.transform.position;
        Vector3 playerDisplacement = playerPosition - headBobbingData.lastPlayerPosition;
        float sinValue = 0.0f;
        Vector3 newPosition = transform.localPosition;

        // Only horizontal movement counts, so vertical displacement such as falling leaves the
        // camera at rest height.
        if (playerDisplacement.x == 0 && playerDisplacement.z == 0)
        {
            headBobbingData.timer = 0.0f;
        }
        else
        {
            // Sine is sampled before the timer advances, so the first moving frame gives sin(0)=0
            // and keeps the camera at the resting offset.
            sinValue = Mathf.Sin(headBobbingData.timer);
            headBobbingData.timer += headBobbingData.bobbingSpeed * playerData.WalkSpeed;
        }

        if (sinValue != 0.0f)
        {
            // Example: moving 0.03 in x and 0.04 in z gives a scale of 0.07, so with bobbingAmount
            // 0.1 the swing is at most 0.007; displacement above 1 unit per frame caps at full
            // amplitude.
            float bobbingScale = Mathf.Clamp(Mathf.Abs(playerDisplacement.x) + Mathf.Abs(playerDisplacement.z), 0.0f, 1.0f);
            float deltaBobbing = sinValue * headBobbingData.bobbingAmount * bobbingScale;
            newPosition.y = headBobbingData.offset + deltaBobbing;
        }
        else
        {
            newPosition.y = headBobbingData.offset;
        }

        // Eases toward the target with a factor of 10 per second instead of snapping; at 60 fps
        // each frame closes about a sixth of the gap.
        transform.localPosition = Vector3.Lerp(transform.localPosition, newPosition, Time.deltaTime * 10.0f);

        headBobbingData.lastPlayerPosition = playerPosition;
    }

    void DepthOfField()
    {
        if (playerData.ObjectInHand)
        {
            // Focus distance is measured from the camera to the object's pivot, not to its
            // surface.
            depthOfFieldData.hitDistance = Vector3.Distance(mainCamera.transform.position, playerData.ObjectInHand.transform.position);
            depthOfFieldData.depthOfField.active = true;
        }
        else if (playerData.CurrentObservable && !playerData.CurrentObservable.observableData.allowPlayerMovement)
        {
            depthOfFieldData.hitDistance = Vector3.Distance(mainCamera.transform.position, playerData.CurrentObservable.transform.position);
            depthOfFieldData.depthOfField.active = true;
        }
        else
        {
            // Turning the override off leaves hitDistance unchanged, so UpdateFocus keeps easing
            // toward the last target.
            depthOfFieldData.depthOfField.active = false;
        }

        UpdateFocus();
    }

    void UpdateFocus()
    {
        // With focusSpeed 2 at 60 fps the factor is about 0.033, so each frame covers roughly 3%
        // of the remaining distance.
        depthOfFieldData.depthOfField.focusDistance.value = Mathf.Lerp(depthOfFieldData.depthOfField.focusDistance.value, depthOfFieldData.hitDistance, Time.deltaTime * depthOfFieldData.focusSpeed);
    }

    void UpdateWithoutObject()
    {
        // Yaw goes to the parent and pitch to this transform, so looking up or down does not tilt
        // the parent.
        Vector3 parentRot = transform.parent.localRotation.eulerAngles;
        Vector3 currentRot = transform.localRotation.eulerAngles;
        currentRot.x -= gameData.MouseInput.y;
        parentRot.y += gameData.MouseInput.x;

        // Limit X Rotation
        currentRot.x = currentRot.x > 180.0f ? Mathf.Clamp(currentRot.x, 360.0f - limitAngle, 360.0f) : Mathf.Clamp(currentRot.x, -limitAngle, limitAngle);

        // The clamp above works on eulerAngles in the 0 to 360 range and treats values over 180 as
        // upward pitch; with limitAngle 80, an angle of 270 becomes 280 and 95 becomes 80.
        transform.parent.localRotation = Quaternion.Euler(parentRot);
        transform.localRotation = Quaternion.Euler(currentRot);
    }

    void UpdateWithObject()
    {
        if (playerData.CurrentObservable)
        {
            GameObject currentObservable = playerData.CurrentObservable.gameObject;
            // Rotates around the camera's up and right axes in world space, so a drag spins the
            // object relative to the view whatever its own orientation.
            currentObservable.transform.Rotate(mainCamera.transform.up, -gameData.MouseInput.x * turnSpeed, Space.World);
            currentObservable.transform.Rotate(mainCamera.transform.right, gameData.MouseInput.y * turnSpeed, Space.World);
        }
        else
        {
            playerData.ObjectInHand.transform.Rotate(mainCamera.transform.up, -gameData.MouseInput.x * turnSpeed, Space.World);
            playerData.ObjectInHand.transform.Rotate(mainCamera.transform.right, gameData.MouseInput.y * turnSpeed, Space.World);
        }
    }

    void UpdateWithGrabbable()
    {
        // Holding the right button switches from looking around to spinning the grabbable in hand.
        if (!Input.GetMouseButton(1))
        {
            Vector3 parentRot = transform.parent.localRotation.eulerAngles;
            Vector3 currentRot = transform.localRotation.eulerAngles;
            currentRot.x -= gameData.MouseInput.y;
            parentRot.y += gameData.MouseInput.x;

            // Limit X Rotation
            currentRot.x = currentRot.x > 180.0f ? Mathf.Clamp(currentRot.x, 360.0f - limitAngle, 360.0f) : Mathf.Clamp(currentRot.x, -limitAngle, limitAngle);

            transform.parent.localRotation = Quaternion.Euler(parentRot);
            transform.localRotation = Quaternion.Euler(currentRot);
        }
        else
        {
            playerData.ObjectInHand.transform.Rotate(mainCamera.transform.up, -gameData.MouseInput.x * turnSpeed, Space.World);
            playerData.ObjectInHand.transform.Rotate(mainCamera.transform.right, gameData.MouseInput.y * turnSpeed, Space.World);
        }
    }
}
