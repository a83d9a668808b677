/*
 * Keeps the player's items as id and type records and shows each as an icon under the second child
 * of the "@Canvas" object, which is visible only while Tab is held. AddItem appends a record and
 * an icon in the same order, so list index i matches child index i. RemoveItem relies on that
 * match to destroy the right icon and shift later ones. A separate flag records whether the access
 * card is encoded.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Data
{
    public class InventoryData : MonoBehaviour
    {
        private bool _accessCardEncoded;

        private readonly List<InventoryItem> listItems = new List<InventoryItem>();

        private GameObject canvasInventory;

        private void Start()
        {
            // Find returns null when no "@Canvas" exists, and the null-conditional then leaves the
            // field null.
            canvasInventory = GameObject.Find("@Canvas")?.transform.GetChild(1).gameObject;
        }

        private void Update()
        {
            // While no canvas has been found, the lookup is retried every frame.
            if (!canvasInventory)
                canvasInventory = GameObject.Find("@Canvas")?.transform.GetChild(1).gameObject;

            if (Input.GetKeyDown(KeyCode.Tab))
                canvasInventory?.SetActive(true);
            else if (Input.GetKeyUp(KeyCode.Tab))
                canvasInventory?.SetActive(false);
        }

        public void AddItem(int _id, string _type)
        {
            InventoryItem item = new InventoryItem { id = _id, type = _type };
            listItems.Add(item);

            GameObject go = new GameObject(_type+" Item");
            go.transform.SetParent(canvasInventory.transform);
            Image image = go.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>(_type);
            image.raycastTarget = false;
            image.SetNativeSize();

            // The count already includes the new item, so its zero-based slot is count - 1.
            int count = listItems.Count;

            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.pivot = new Vector2(1, 1);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchorMin = new Vector2(1, 1);
            rectTransform.localScale = new Vector3(1, 1, 1);
            // Icons fill two columns from the top-right corner, 160 units apart with a 15-unit
            // margin. For example, the third item (slot 2) goes to (-15, -175) and the fourth
            // (slot 3) to (-175, -175).
            rectTransform.anchoredPosition = new Vector3(-160 * ((count - 1) % 2) - 15, -160 * ((count - 1) / 2) - 15, 0);
        }

        public bool CheckItem(int _idTarget)
        {
            // False on an empty list; true if any record has this id.
            return listItems.Any(delegate (InventoryItem _item)
            {
                return _item.id == _idTarget;
            });
        }

        public void RemoveItem(string _type)
        {
            for (int i = 0; i < listItems.Count; i++)
            {
                if (listItems[i].type == _type)
                {
                    listItems.RemoveAt(i);
                    Destroy(canvasInventory.transform.GetChild(i).gameObject);
                    // The icons after it, one child further on until the end of the frame, move up a
                    // slot so the next AddItem lands on a free one.
                    for (int j = i; j < listItems.Count; j++)
                        canvasInventory.transform.GetChild(j + 1).GetComponent<RectTransform>().anchoredPosition = new Vector3(-160 * (j % 2) - 15, -160 * (j / 2) - 15, 0);
                    // Forcing the index past the end stops after the first match, so at most one
                    // item of that type is removed per call.
                    i = listItems.Count;
                }
            }
        }

        public bool CheckItem(string _typeTarget)
        {
            return listItems.Any(delegate (InventoryItem _item)
            {
                return _item.type == _typeTarget;
            });
        }

        public bool IsAccessCardEncoded() {
            return _accessCardEncoded;
        }

        public void SetAccessCardEncoded(bool encoded)
        {
            _accessCardEncoded = encoded;
        }
    }
}
