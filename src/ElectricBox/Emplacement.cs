/*
 * Lets the player install a fuse from the inventory into this slot. Each frame the hover outline
 * is green while the inventory holds a "Fusible" item and red otherwise. Place consumes one,
 * spawns a copy of the fuse prefab at the player's position and, through StopObserving, has it
 * glide to the pose of the parent's child at index 5.
 */
using Data;
using Spaceship.Props;
using UnityEngine;

namespace ElectricBox
{
    public class Emplacement : Selectable
    {
        private PlayerData playerData;
        private InventoryData inventoryData;

        public Transform fuse;

        private Vector3 _fusePosition;
        private Quaternion _fuseRotation;
        
        protected override void Start()
        {
            base.Start();

            playerData = Toolbox.Instance.Get<PlayerData>();
            inventoryData = Toolbox.Instance.Get<InventoryData>();
            
            // The pose is recorded once in Start as world values, so this target does not follow
            // the parent if the parent moves later.
            _fusePosition = transform.parent.GetChild(5).position;
            _fuseRotation = transform.parent.GetChild(5).rotation;
        }

        protected override void Update()
        {
            base.Update();

            selectableData.hoverColor = inventoryData.CheckItem("Fusible") ? Color.green : Color.red;
        }

        public void Place()
        {
            if (!inventoryData.CheckItem("Fusible")) return;

            inventoryData.RemoveItem("Fusible");
            var newFuse = Instantiate(fuse, transform.parent);
            newFuse.position = playerData.Player.transform.position;
            newFuse.localRotation = Quaternion.Euler(0, 0, 90);
            newFuse.gameObject.name = "Fuse";
            newFuse.gameObject.GetComponent<Fusible>().StopObserving(_fusePosition, _fuseRotation);
        }
    }
}
