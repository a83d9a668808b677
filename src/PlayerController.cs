/*
 * Handles the player each frame while the game is InGame: axis movement through the NavMeshAgent,
 * footstep sounds, the flashlight toggle, and mouse interaction. Two raycasts run per frame. One,
 * against all layers, drives ISelectable and IObservable objects (shine, observe, take). The
 * other, restricted to configured layers, tracks the current Spaceship.Props.Selectable in
 * PlayerData and forwards clicks to its events and to the observed object's. Held objects are
 * released with the left button or taken with the right, and trigger zones tagged Gene, Lobby or
 * Glass set the footstep material.
 */
using System;
using Data;
using Interfaces;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.VFX;

public class PlayerController : MonoBehaviour
{
    private GameData gameData;
    private PlayerData playerData;
    private Camera mainCamera;

    private NavMeshAgent _agent;

    /// <summary>
    /// Countdown in seconds to the next footstep, scaled by walk speed; it reloads to 0.6 after
    /// each step.
    /// </summary>
    private float _targetTime = 0.5f;
    private bool _footStep = true;
    private int _footStep_Num;
    /// <summary>
    /// Base move speed in units per second, multiplied by PlayerData.WalkSpeed.
    /// </summary>
    private float _speed = 3f;

    /// <summary>
    /// Value given to the Wwise Material switch before each footstep.
    /// </summary>
    private string soundFootStep = "Basic";

    [HideInInspector] public bool seeSelectable;
    [HideInInspector] public bool seeActionPossible;

    public GameObject flashLight;
    
    public Transform observableTransform;

    public Canvas creditsCanvas;

    public GameObject canvasUI;

    public Credits credits;

    public VisualEffect floatingDust;

    private void Start()
    {
        gameData = Toolbox.Instance.Get<GameData>();
        playerData = Toolbox.Instance.Get<PlayerData>();
        mainCamera = Camera.main;
        
        _agent = GetComponent<NavMeshAgent>();
        
        // Unparented so it no longer inherits the player's transform; starts switched off.
        flashLight.transform.SetParent(null);
        flashLight.SetActive(false);
    }

    /// <summary>
    /// Hides the UI and flashlight, stops the dust effect spawning and disables the NavMeshAgent,
    /// which halts movement in UpdateInGame.
    /// </summary>
    public void DesactivateUI()
    {
        canvasUI.SetActive(false);
        flashLight.SetActive(false);

        floatingDust.SetFloat("SpawnRate", 0.0f);
        _agent.enabled = false;
    }
    
    public void BeginCredits()
    {
        credits.BeginCredits();
    }

    // Update is called once per frame
    void Update()
    {
        if (gameData.state == GameData.State.InGame)
        {
            UpdateInGame();
        }
    }

    void UpdateInGame()
    {
        Vector3 velocity = Vector3.zero;

        // Movement requires that nothing is being taken or released, nothing is in hand, and no
        // object is observed or the observed one allows movement; holding a grabbable allows
        // movement regardless.
        if ((!playerData.TakingOrReleasingObject && (!playerData.ObjectInHand) && (!playerData.CurrentObservable || playerData.CurrentObservable.observableData.allowPlayerMovement)) || playerData.HaveGrabbableInHand)
        {

            float inputVertical = Input.GetAxisRaw("Vertical");
            float inputHorizontal = Input.GetAxisRaw("Horizontal");

            // Normalising keeps diagonal input from moving faster: forward plus right gives length
            // 1, not about 1.41.
            velocity = (transform.forward * inputVertical + transform.right * inputHorizontal).normalized;
            velocity *= (_speed * playerData.WalkSpeed);
            // NavMeshAgent.Move keeps the player on the navmesh instead of setting the position
            // directly.
            _agent.Move(velocity * Time.deltaTime);
        }


        if (playerData.CurrentObservable == null)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                flashLight.SetActive(!flashLight.activeSelf);
            }
        }

        if (velocity != Vector3.zero)
        {
            // Example: at WalkSpeed 1 the first step sounds after 0.5 s of walking, then every 0.6
            // s; the countdown pauses without resetting while standing still.
            _targetTime -= Time.deltaTime * playerData.WalkSpeed;

            if (_targetTime <= 0)
            {
                AkSoundEngine.SetSwitch("Material", soundFootStep, gameObject);
                AkSoundEngine.PostEvent("FootStep", gameObject);
                _footStep = !_footStep;
                _targetTime = 0.6f;
            }
        }

        // Cleared each frame, so it stays false unless the ray hits an enabled selectable this
        // frame; seeActionPossible is only updated on such hits.
        seeSelectable = false;

        RaycastHit hit;
        // This ray goes through the screen centre shifted by PosCursor and reaches
        // maximumObjectsDistance, against all layers.
        if (Physics.Raycast(mainCamera.ScreenPointToRay(gameData.PosCursor + new Vector3(Screen.width / 2, Screen.height / 2, 0f)), out hit, gameData.maximumObjectsDistance))
        {
            ISelectable selectable = hit.collider.GetComponent<ISelectable>();
            IObservable observable = hit.collider.GetComponent<IObservable>();

            if (selectable != null)
            {
                selectable.Shine();

                // Reads enabled and actionPossible from the OldSelectable behind the interface.
                seeSelectable = ((OldSelectable)selectable).enabled;
                seeActionPossible = seeSelectable && ((OldSelectable)selectable).actionPossible;
            }

            if (observable != null && ((OldObservable)observable).enabled && !playerData.ObjectInHand)
            {
                // Brings the object to 0.35 units in front of the camera.
                if (Input.GetMouseButtonDown(0))
                    observable.Observe(mainCamera.transform.position + mainCamera.transform.forward * 0.35f);
                else if (Input.GetMouseButtonDown(1))
                {
                    var item = observable as OldItem;

                    if (item != null && item.enabled)
                        item.Take();
                }
            }
        }

        // Runs after the handling above, so one click on the same frame can reach both interaction
        // paths.
        UpdateCurrentSelectable();

        // With an observed object, clicks go to both the current selectable and the observed
        // object; otherwise they go only to the selectable.
        if (playerData.CurrentObservable)
        {
            UpdateSelectableActions();
            UpdateObservableActions();
        }
        else if (playerData.CurrentSelectable)
        {
            UpdateSelectableActions();
        }

        if (playerData.ObjectInHand != null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // canRelease lets a held object refuse to be put down.
                if (playerData.ObjectInHand.canRelease)
                    playerData.ObjectInHand.Release();
            }
            else if (Input.GetMouseButtonDown(1))
            {
                // With a grabbable in hand the right button rotates it in CameraController, so it
                // is not taken here.
                if (!playerData.HaveGrabbableInHand)
                {
                    OldItem item = playerData.ObjectInHand as OldItem;

                    if (item != null)
                        item.Take();
                }
            }
        }
    }

    void UpdateCurrentSelectable()
    {
        // Unshines the previous selectable before clearing it, so its highlight never outlives the
        // selection.
        void RemoveCurrent()
        {
            if (playerData.CurrentSelectable)
                playerData.CurrentSelectable.Unshine();
            
            playerData.CurrentSelectable = null;
        }

        RaycastHit info;
        // This ray uses the exact screen centre and only the layers named in
        // namesLayersForPlayerRaycast.
        if (!Physics.Raycast(mainCamera.ScreenPointToRay(new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0.0f)), out info, gameData.maximumObjectsDistance, LayerMask.GetMask(gameData.namesLayersForPlayerRaycast)) || !info.collider)
        {
            RemoveCurrent();
            return;
        }
        
        // GetComponentInParent lets a child collider select the Selectable on a parent.
        Spaceship.Props.Selectable target = info.collider.GetComponentInParent<Spaceship.Props.Selectable>();
        
        // While an object is observed, only selectables flagged enableWhenObserving stay selected.
        if (!target || !target.enabled || (playerData.CurrentObservable && !target.selectableData.enableWhenObserving))
        {
            RemoveCurrent();
            return;
        }

        // Same target as last frame: returning here keeps Shine from being called again every
        // frame.
        if (target == playerData.CurrentSelectable)
            return;
        
        RemoveCurrent();

        playerData.CurrentSelectable = target;
        playerData.CurrentSelectable.Shine();
    }

    void UpdateSelectableActions()
    {
        if (!playerData.CurrentSelectable)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            playerData.CurrentSelectable.selectableData.onLeftClick.Invoke();
        }

        if (Input.GetMouseButtonDown(1))
        {
            playerData.CurrentSelectable.selectableData.onRightClick.Invoke();
        }
    }

    void UpdateObservableActions()
    {
        if (!playerData.CurrentObservable)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            playerData.CurrentObservable.observableData.onLeftClick.Invoke();
        }

        if (Input.GetMouseButtonDown(1))
        {
            playerData.CurrentObservable.observableData.onRightClick.Invoke();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Gene"))
        {
            soundFootStep = "Metal";
        }
        else if (other.CompareTag("Lobby"))
        {
            soundFootStep = "Basic";
        }
        else if (other.CompareTag("Glass"))
        {
            soundFootStep = "Glass";
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving any tagged zone falls back to Basic, even if the player is still inside another
        // tagged zone that overlaps it.
        if (other.CompareTag("Lobby") || other.CompareTag("Gene") || other.CompareTag("Glass"))
        {
            soundFootStep = "Basic";
        }
    }
}
