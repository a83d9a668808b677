/*
 * Covers observing a prop, with PlayerData.CurrentObservable as the state shared with the game. A
 * click parents the prop to Frame.ObserveAnchor and posts the pickup sound. While observing, the
 * flashlight and outline are off, depth of field focuses on the prop, scrolling moves the anchor
 * and the mouse turns the prop. A second click puts the prop back. Prop<T> wires selectable clicks
 * to StartObserving and observable clicks to StopObserving.
 */
using Data;
using Example;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Observing a prop.</summary>
    public class ObservingTests : SceneTest
    {
        private readonly Text _itemLabel;

        public ObservingTests()
        {
            // A chained assignment makes the Text both the ObservedItemUI label and _itemLabel.
            _itemLabel = GameScene.Object("Observed Item", Frame.Canvas.transform).AddComponent<ObservedItemUI>().label =
                GameScene.Object("Label", Frame.Canvas.transform).AddComponent<Text>();
        }

        private static Observable Current => Toolbox.Instance.Get<PlayerData>().CurrentObservable;

        private static T Prop<T>(GameObject parent, Vector3 position) where T : Observable
        {
            // Grabbables go on their own layer, and every other observable goes on the Selectable
            // layer.
            var layer = typeof(T) == typeof(Grabbable) ? "Grabbable" : "Selectable";
            var go = GameScene.Prop("Prop", position, Vector3.one * 0.2f, layer, parent?.transform);
            var prop = go.AddComponent<T>();
            prop.selectableData.onLeftClick.AddListener(prop.StartObserving);
            prop.observableData.onLeftClick.AddListener(prop.StopObserving);
            prop.observableData.pickupSound.Name = "Objet_Pickup";
            prop.observableData.placeSound.Name = "Objet_Table";
            // The parent, when there is one, is activated so the prop and its table start
            // together.
            GameScene.Activate(parent ?? go);
            return prop;
        }

        [Fact]
        public void ClickedPropComesToTheAnchorZoomsTurnsAndGoesBackWhereItWas()
        {
            var table = GameScene.Object("Table", null, new Vector3(0, 0.7f, 1.5f));
            var prop = Prop<Observable>(table, new Vector3(0, 0.1f, 0));
            var anchor = Frame.ObserveAnchor;
            var dof = Frame.DepthOfField;
            // F first turns the flashlight on, so the test can see observing hide it and stopping
            // restore it.
            Click(KeyCode.F);
            Click();
            var outline = prop.GetComponent<Outline.Outline>();

            Assert.Same(prop, Current);
            Assert.Same(anchor, prop.transform.parent);
            Assert.Equal(new[] { "Objet_Pickup" }, Posted);
            Assert.False(Frame.Flashlight.activeSelf);
            Assert.False(outline.enabled);
            Wait(0.5f);
            Assert.Equal(new Vector3(0, 0.8f, 0.4f), prop.transform.position);
            Assert.True(dof.active);
            Wait(2f);
            Assert.Equal(0.4f, dof.focusDistance.value, 2);
            Assert.False(_itemLabel.enabled);

            // Each notch moves the anchor 0.1, clamped to 0.2–0.6. From 0.4, +1 gives 0.5, +5
            // stops at 0.6, and −10 stops at 0.2.
            Host.Scroll(1);
            Step();
            Assert.Equal(0.5f, anchor.localPosition.z, 4);
            Host.Scroll(5);
            Step();
            Assert.Equal(0.6f, anchor.localPosition.z, 4);
            Host.Scroll(-10);
            Step();
            Assert.Equal(0.2f, anchor.localPosition.z, 4);

            // At 10 pixels a degree, 100 pixels turns the prop 10° to a yaw of 350, while the
            // player does not rotate.
            Host.MoveMouse(100, 0);
            Step();
            Assert.Equal(350f, prop.transform.eulerAngles.y, 2);
            Assert.Equal(Quaternion.identity, Frame.Player.transform.rotation);
            Click(KeyCode.F);
            Assert.False(Frame.Flashlight.activeSelf);

            // The anchor resets to 0.4 and the prop is reparented to the table at once. The move
            // back to (0, 0.8, 1.5) ends within 0.52 s.
            Click();
            Assert.Equal(0.4f, anchor.localPosition.z);
            Assert.Same(table.transform, prop.transform.parent);
            Wait(0.52f);
            Assert.Null(Current);
            Assert.Equal(new Vector3(0, 0.8f, 1.5f), prop.transform.position);
            Assert.Equal(Quaternion.identity, prop.transform.rotation);
            Assert.Equal("Objet_Table", Posted[^1]);
            Assert.True(outline.enabled);
            Assert.True(Frame.Flashlight.activeSelf);
            Assert.False(dof.active);
        }

        [Fact]
        public void WalkingWithAGrabbableKeepsItOffWallsAndRefusesASecondProp()
        {
            var held = Prop<Grabbable>(null, new Vector3(0, 0.8f, 1.5f));
            held.observableData.allowPlayerMovement = true;
            var other = Prop<Observable>(null, new Vector3(0, 0.8f, 2.2f));
            other.selectableData.enableWhenObserving = true;
            other.selectableData.onRightClick.AddListener(other.StartObserving);
            GameScene.Activate(GameScene.Prop("Wall", new Vector3(3.6f, 1, 0), new Vector3(0.2f, 4, 4)));
            Click();
            Wait(0.5f);

            Assert.Same(other, Toolbox.Instance.Get<PlayerData>().CurrentSelectable);
            // The other prop stays selectable while observing, but its right click must not
            // replace the held prop or play a second pickup sound.
            Click(KeyCode.Mouse1);
            Assert.Same(held, Current);
            Assert.Null(other.transform.parent);
            Assert.Equal(new[] { "Objet_Pickup" }, Posted);
            Assert.False(Frame.DepthOfField.active);

            Host.MoveMouse(900, 0);
            Step();
            // After a 90° turn, one second of walking moves the player 3 m along +x. The held 0.2
            // cube stops at 3.4, flush with the wall face at 3.5.
            Hold(1f, KeyCode.Z);
            Assert.Equal(3f, Frame.Player.transform.position.x, 2);
            Assert.Equal(3.4f, held.transform.position.x, 2);
            Host.Scroll(2);
            Wait(1f);
            // When scrolled further into the wall, the prop settles at 3.5 − 0.1·√3 ≈ 3.327, the
            // wall face minus the cube's half diagonal.
            Assert.Equal(3.5f - 0.1f * Mathf.Sqrt(3), held.transform.position.x, 3);
            Host.MoveMouse(-1800, 0);
            Wait(1f);
            Assert.Equal(0f, Vector3.Distance(Frame.ObserveAnchor.position, held.transform.position), 3);
        }
    }
}
