/*
 * Tests taking items and showing them in the inventory panel. Item builds a selectable prop in
 * front of the player: a left click starts observing it, and a right click on the observed item
 * takes it. Take runs that sequence and returns the object's instance id, which still finds the
 * item in the inventory after the object is destroyed. The tests check the observed-item label,
 * the flashlight, item lookups by id and by name, and the icon grid in Frame.InventoryPanel.
 */
using System.Linq;
using Data;
using Example;
using Objects;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Taking items and the inventory.</summary>
    public class InventoryTests : SceneTest
    {
        private static InventoryData Inventory => Toolbox.Instance.Get<InventoryData>();
        private Transform Panel => Frame.InventoryPanel.transform;

        private static T Item<T>(string name) where T : Item
        {
            var item = GameScene.Prop(name, new Vector3(0, 0.8f, 1.5f), Vector3.one * 0.2f, "Selectable").AddComponent<T>();
            item.itemData.itemName = name;
            item.itemData.takeSound.Name = "Objet_Take";
            item.selectableData.onLeftClick.AddListener(item.StartObserving);
            item.observableData.onRightClick.AddListener(item.Take);
            GameScene.Activate(item.gameObject);
            return item;
        }

        private static int Take(string name)
        {
            // The id is read before taking, because the object is destroyed once it is taken.
            int id = Item<Item>(name).gameObject.GetInstanceID();
            Click();
            Wait(0.5f);
            // 0.5 s lets observing start, and 0.3 s lets the take finish before the next item.
            Click(KeyCode.Mouse1);
            Wait(0.3f);
            return id;
        }

        [Fact]
        public void RightClickOnTheObservedItemTakesItIntoTheInventoryShownWithTab()
        {
            var label = GameScene.Object("Observed Item", Frame.Canvas.transform).AddComponent<ObservedItemUI>().label =
                GameScene.Object("Label", Frame.Canvas.transform).AddComponent<Text>();
            var usb = Item<USB>("USB");
            int id = usb.gameObject.GetInstanceID();
            Click(KeyCode.F);
            Click();
            Wait(0.5f);
            Assert.True(label.enabled);
            // Observing shows the label and hides the flashlight; taking reverses both.
            Assert.False(Frame.Flashlight.activeSelf);

            Click(KeyCode.Mouse1);
            Assert.Equal("Objet_Take", Posted[^1]);
            Assert.Null(Toolbox.Instance.Get<PlayerData>().CurrentObservable);
            Assert.False(label.enabled);
            Assert.True(Frame.Flashlight.activeSelf);
            // Right after the right click the item is below its start height of 0.8 and not yet in
            // the inventory. 0.2 s later it is destroyed, and both lookups find it.
            Assert.InRange(usb.transform.position.y, 0.31f, 0.79f);
            Assert.False(Inventory.CheckItem("USB"));
            Wait(0.2f);
            Assert.False(usb);
            Assert.True(Inventory.CheckItem(id));
            Assert.True(Inventory.CheckItem("USB"));

            var icon = Panel.GetChild(0).GetComponent<Image>();
            Assert.Equal("USB Item", icon.name);
            Assert.Equal(new Vector2(150, 150), icon.rectTransform.sizeDelta);
            // The first icon is 150 square at (-15, -15).
            Assert.Equal(new Vector2(-15, -15), icon.rectTransform.anchoredPosition);

            Assert.False(Frame.InventoryPanel.activeSelf);
            // The panel shows while Tab is held and hides on release.
            Host.Press(KeyCode.Tab);
            Step(3);
            Assert.True(Frame.InventoryPanel.activeSelf);
            Host.Release(KeyCode.Tab);
            Step();
            Assert.False(Frame.InventoryPanel.activeSelf);
        }

        [Fact]
        public void IconsFillTwoColumnsAndRemoveItemDropsTheFirstOfThatNameWithItsIcon()
        {
            var names = new[] { "USB", "Fusible", "USB", "AccessCard", "Wrench" };
            var ids = names.Select(Take).ToArray();
            var icons = Enumerable.Range(0, 5).Select(i => Panel.GetChild(i).GetComponent<Image>()).ToArray();
            // Icon i sits at x = -15 - 160 * (i mod 2) and y = -15 - 160 * (i div 2); for example,
            // i = 4 gives (-15, -335).
            Assert.Equal(new[] { new Vector2(-15, -15), new Vector2(-175, -15), new Vector2(-15, -175), new Vector2(-175, -175), new Vector2(-15, -335) },
                icons.Select(i => i.rectTransform.anchoredPosition));
            Assert.All(icons, i => Assert.Equal(new Vector2(150, 150), i.rectTransform.sizeDelta));

            // Only the first USB and its icon are removed. A name the inventory does not hold
            // changes nothing, which leaves 4 icons.
            Inventory.RemoveItem("USB");
            Inventory.RemoveItem("BasicItem");
            Step();
            Assert.False(icons[0]);
            Assert.Equal(4, Panel.childCount);
            Take("Fusible");
            // After the next take the five icons fill the same grid positions again.
            Assert.Equal(new[] { new Vector2(-15, -15), new Vector2(-175, -15), new Vector2(-15, -175), new Vector2(-175, -175), new Vector2(-15, -335) },
                Enumerable.Range(0, 5).Select(i => Panel.GetChild(i).GetComponent<RectTransform>().anchoredPosition));
            Assert.False(Inventory.CheckItem(ids[0]));
            // The second USB, ids[2], is still held.
            Assert.True(Inventory.CheckItem(ids[2]));
            Assert.True(Inventory.CheckItem("USB"));
            Assert.False(Inventory.CheckItem(12345));
            Assert.False(Inventory.CheckItem("BasicItem"));
        }
    }
}
