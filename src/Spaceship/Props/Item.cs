/*
 * An observable object the player can take into the inventory. Take clears
 * playerData.CurrentObservable, restores the flashlight, plays the take sound and starts a short
 * flight toward the camera. When the flight ends, the item is added to InventoryData under its
 * instance ID and name, and the object is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Spaceship.Props
{
    public class Item : Observable
    {
        [System.Serializable]
        public struct ItemData
        {
            public string itemName;
            public AK.Wwise.Event takeSound;
        }
        
        public ItemData itemData;
        protected Data.InventoryData InventoryData;
        
        protected override void Start()
        {
            base.Start();
            
            InventoryData = Data.Singleton<Data.Toolbox>.Instance.Get<Data.InventoryData>();
        }
        
        public virtual void Take()
        {
            playerData.CurrentObservable = null;
            playerData.ReactiveFlashLightAfterObserving();
            itemData.takeSound.Post(gameObject);
            StartCoroutine(nameof(TakeAnimation));
        }
        
        private IEnumerator TakeAnimation()
        {
            var startPosition = transform.position;
            var targetPosition = MainCamera.transform.position + Vector3.down * 0.5f;
            var timer = 0f;
            while (timer < 1)
            {
                transform.position = Vector3.Lerp(startPosition, targetPosition, timer);
                // The timer runs five times faster than real time, so the flight lasts about 0.2
                // seconds. It heads to a point 0.5 below where the camera was when the flight
                // began.
                timer += Time.deltaTime * 5.0f;
                yield return null;
            }

            transform.position = targetPosition;
            playerData.TakingOrReleasingObject = false;
            InventoryData.AddItem(gameObject.GetInstanceID(), itemData.itemName);
            Destroy(gameObject);
        }
    }
}
