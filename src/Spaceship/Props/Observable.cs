/*
 * Handles picking an object up for close inspection. StartObserving records the parent and pose,
 * registers the object as playerData.CurrentObservable, hides its outlines and parents it to
 * observeTransform, optionally gliding there. While the object is observed, Update lets the mouse
 * wheel change the viewing distance and, when movement is allowed, pulls the object in front of
 * obstacles. StopObserving restores the parent and resets the distance. Release then clears the
 * current observable, plays the place sound and shows the outlines again, either at once or after
 * a glide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Spaceship.Props
{
    public class Observable : Selectable
    {
        [System.Serializable]
        public struct ObservableData
        {
            [Header("Behavior")]
            public bool allowPlayerMovement;
            public bool preventMouseScroll;
            public bool disableCollisions;

            public Transform observeTransform;

            [Header("Sounds")]
            public AK.Wwise.Event pickupSound;
            public AK.Wwise.Event placeSound;
            
            [Header("Events")]
            public UnityEvent onLeftClick;
            public UnityEvent onRightClick;
        }
        
        public ObservableData observableData;

        protected Data.PlayerData playerData;

        private Transform _originalParent;
        private Vector3 _originalPosition;
        private Quaternion _originalRotation;
        private Vector3 _targetPosition;
        
        // Fetched on Awake: Emplacement.Place calls StopObserving on a fuse it has just instantiated.
        protected virtual void Awake()
        {
            playerData = Data.Singleton<Data.Toolbox>.Instance.Get<Data.PlayerData>();
        }

        protected override void Start()
        {
            base.Start();
            // An empty observeTransform defaults to the player's own observing point.
            if (!observableData.observeTransform) observableData.observeTransform = playerData.Player.observableTransform;
        }

        protected override void Update()
        {
            base.Update();

            if (playerData.CurrentObservable != this) return;
            if (!observableData.preventMouseScroll)
            {
                var observeTransformPos = observableData.observeTransform.localPosition;
                // The raw wheel delta is added straight to local z and then clamped: from 0.4, a
                // +0.3 step gives 0.7, which is stored as 0.6.
                observeTransformPos.z += Input.GetAxisRaw("Mouse ScrollWheel");
                observeTransformPos.z = Mathf.Clamp(observeTransformPos.z, 0.2f, 0.6f);
                observableData.observeTransform.localPosition = observeTransformPos;
            }
            
            // Collision steering needs player movement allowed and collisions enabled.
            if (!observableData.allowPlayerMovement || observableData.disableCollisions) return;
            
            var distance = Vector3.Distance(MainCamera.transform.position, observableData.observeTransform.position);
            // The ray ignores the grabbable, player and observable layers, so neither the held
            // object nor the player can block it.
            var mask = ~(LayerMask.GetMask("Grabbable") | LayerMask.GetMask("Player") | LayerMask.GetMask("Observable"));
            if (Physics.Raycast(MainCamera.transform.position, MainCamera.transform.forward, out var hit, distance, mask))
            {
                var sizeIn = playerData.CurrentObservable.GetComponent<Collider>().bounds.size.magnitude;
                // Stops short of the hit by half the collider's bounds diagonal. A 0.2 cube has a
                // diagonal of about 0.35, so it stays about 0.17 in front of the surface.
                _targetPosition = hit.point - MainCamera.transform.forward * (sizeIn * 0.5f);
            }
            else
            {
                _targetPosition = observableData.observeTransform.position;
            }
            
            // Each frame closes 10 × deltaTime of the remaining gap; at 60 fps that is one sixth
            // of the gap per frame.
            playerData.CurrentObservable.transform.position += (_targetPosition - playerData.CurrentObservable.transform.position) * (10 * Time.deltaTime);
        }
        
        public void StartObserving()
        {
            StartObserving(true);
        }
        
        public virtual void StartObserving(bool moveAnimation)
        {
            // Only one object can be observed at a time, and this stays true until the glide back
            // in PlayStopAnimation has finished.
            if (playerData.CurrentObservable) return;
            
            // GoToAnimation clears this flag when it ends, so the flag is set only when that
            // animation will run.
            if (moveAnimation) playerData.TakingOrReleasingObject = true;
            
            playerData.ManageFlashLightWhenObserving();
            _originalParent = transform.parent;
            _originalPosition = transform.position;
            _originalRotation = transform.rotation;
            playerData.CurrentObservable = this;
            observableData.pickupSound?.Post(gameObject);
            foreach (var currentOutline in Outlines)
                currentOutline.enabled = false;
            
            // Setting parent keeps the world pose, so without animation the object stays where it
            // is but follows observeTransform from now on.
            transform.parent = observableData.observeTransform;

            if (moveAnimation) StartCoroutine(GoToAnimation(observableData.observeTransform.position, observableData.observeTransform.rotation));
        }

        public void StopObserving()
        {
            StopObserving(_originalPosition, _originalRotation);
        }

        public void StopObservingImmediate()
        {
            StopObserving(transform.position, transform.rotation,false);
        }

        public virtual void StopObserving(Vector3 targetPosition, Quaternion targetRotation, bool moveAnimation = true)
        {
            playerData.ReactiveFlashLightAfterObserving();
            // Restoring the parent first lets the glide back run in world space instead of
            // following the camera.
            transform.parent = _originalParent;
            var pos = observableData.observeTransform.localPosition;
            // Resets the viewing distance to 0.4 for the next observation.
            pos.z = 0.4f;
            observableData.observeTransform.localPosition = pos;

            if (moveAnimation)
                StartCoroutine(PlayStopAnimation(targetPosition, targetRotation));
            else
            {
                transform.position = targetPosition;
                transform.rotation = targetRotation;
                playerData.TakingOrReleasingObject = false;
                Release();
            }
        }

        private IEnumerator PlayStopAnimation(Vector3 targetPosition, Quaternion targetRotation)
        {
            yield return StartCoroutine(GoToAnimation(targetPosition, targetRotation));
            Release();
        }

        private void Release()
        {
            transform.parent = _originalParent;
            playerData.CurrentObservable = null;
            observableData.placeSound?.Post(gameObject);
            foreach (var currentOutline in Outlines)
                currentOutline.enabled = true;
        }

        private IEnumerator GoToAnimation(Vector3 position, Quaternion rotation)
        {
            var oldPosition = transform.position;
            var oldRotation = transform.rotation;
            var timer = 0f;
            while (timer < 1)
            {
                // The timer grows before each step at twice frame time, so the glide takes about
                // half a second. The final assignments land exactly on the target.
                timer += 2 * Time.deltaTime;
                transform.position = Vector3.Lerp(oldPosition, position, timer);
                transform.rotation = Quaternion.Lerp(oldRotation, rotation, timer);
                yield return null;
            }

            transform.position = position;
            transform.rotation = rotation;
            
            playerData.TakingOrReleasingObject = false;
        }
    }
}
