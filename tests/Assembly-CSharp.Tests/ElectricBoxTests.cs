/*
 * Tests the electric box: a socket that places a fuse taken from the inventory, and a small lever
 * that swings between two angles. The constructor builds the box with the socket, four Fuse props
 * and a rotated pose, then activates it. Each test starts from that scene and reads the socket
 * outline colour, the lever hover colour and the Posted sounds.
 */
using System.Linq;
using Data;
using ElectricBox;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The electric box's fuse socket and small lever.</summary>
    public class ElectricBoxTests : SceneTest
    {
        private readonly Emplacement _socket;
        private readonly Transform _pose;

        public ElectricBoxTests()
        {
            var box = GameScene.Object("Electric Box", null, new Vector3(0, 0.8f, 1.5f));
            _socket = GameScene.Prop("Socket", Vector3.zero, new Vector3(0.2f, 0.2f, 0.1f), "Selectable", box.transform).AddComponent<Emplacement>();
            _socket.selectableData.onLeftClick.AddListener(_socket.Place);
            // Fuses 1 to 4 sit 0.3 apart along x. Child 0 of the box is the Socket, so GetChild(1)
            // below is Fuse 1.
            for (int i = 1; i < 5; i++)
            {
                var fuse = GameScene.Prop("Fuse " + i, new Vector3(0.3f * i, 0, 0), new Vector3(0.05f, 0.1f, 0.05f), "Selectable", box.transform).AddComponent<Fusible>();
                fuse.itemData.itemName = "Fusible";
                fuse.observableData.placeSound.Name = "Objet_Table";
            }
            _socket.fuse = box.transform.GetChild(1);
            _pose = GameScene.Object("Fuse Pose", box.transform, new Vector3(0, 0.05f, -0.02f)).transform;
            // The pose is rotated 45 degrees about z, so a placed fuse must match its rotation as
            // well as its position.
            _pose.localRotation = Quaternion.Euler(0, 0, 45);
            GameScene.Activate(box);
        }

        private static InventoryData Inventory => Toolbox.Instance.Get<InventoryData>();

        private Color Outline => _socket.GetComponent<Outline.Outline>().color;

        [Fact]
        public void TakenFuseFliesIntoTheSocketPose()
        {
            Step(2);
            Inventory.AddItem(1, "Fusible");
            Step(2);
            // Green means the inventory holds a Fusible to place.
            Assert.Equal(Color.green, Outline);

            Click();
            // Placing spawns a new Fusible named Fuse, which starts near the world origin, and
            // removes the item from the inventory.
            var fuse = Object.FindObjectsOfType<Fusible>().Single(f => f.name == "Fuse");
            Assert.False(Inventory.CheckItem("Fusible"));
            Assert.True(fuse.transform.position.magnitude < 0.2f);
            // Within 0.6 s the fuse reaches the pose exactly and its place sound is posted, and
            // the outline turns red again.
            Wait(0.6f);
            Assert.Equal(_pose.position, fuse.transform.position);
            Assert.Equal(_pose.rotation, fuse.transform.rotation);
            Assert.Equal("Objet_Table", Posted.Last());
            Assert.Equal(Color.red, Outline);
        }

        [Fact]
        public void WithoutAFuseTheSocketStaysRedAndPlacesNothing()
        {
            Step(2);
            Assert.Equal(Color.red, Outline);
            Click();
            Wait(0.6f);
            // Still four fuses and no sound: a click without the item places nothing.
            Assert.Equal(4, Object.FindObjectsOfType<Fusible>().Length);
            Assert.Empty(Posted);
        }

        [Fact]
        public void SmallLeverSwingsAndIgnoresUseWhileMoving()
        {
            var lever = GameScene.Prop("Lever", new Vector3(0, 0.8f, 1f), new Vector3(0.1f, 0.1f, 0.1f), "Selectable").AddComponent<ElectricBox.Lever>();
            // The lever starts at -60 degrees about x, and each Use swings it to the other end.
            lever.transform.localRotation = Quaternion.Euler(-60, 0, 0);
            lever.selectableData.onLeftClick.AddListener(lever.Use);
            GameScene.Activate(lever.gameObject);
            Step();

            Click();
            // The hover colour is red while the lever moves. A click during the swing is ignored,
            // so only one LittleLever sound is posted.
            Assert.Equal(Color.red, lever.selectableData.hoverColor);
            Wait(0.5f);
            Click();
            Assert.Equal(new[] { "LittleLever" }, Posted);
            Wait(0.5f);
            // After the swing the lever is within 3 degrees of +60, and the hover colour is green
            // again.
            Assert.True(Quaternion.Angle(lever.transform.localRotation, Quaternion.Euler(60, 0, 0)) < 3f);
            Assert.Equal(Color.green, lever.selectableData.hoverColor);

            Click();
            Wait(1f);
            Assert.Equal(new[] { "LittleLever", "LittleLever" }, Posted);
            Assert.True(Quaternion.Angle(lever.transform.localRotation, Quaternion.Euler(-60, 0, 0)) < 3f);
        }
    }
}
