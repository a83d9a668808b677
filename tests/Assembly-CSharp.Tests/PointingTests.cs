/*
 * Checks which Selectable becomes PlayerData.CurrentSelectable and how the Frame.Hovered labels,
 * icons, padding and the outline follow it. The nearest enabled prop in view is selected with a
 * green outline, and only the selected prop receives clicks. Outline alpha fades with distance,
 * and a selectable whose collider is on a child still counts. Turn rotates the player by mouse at
 * 10 pixels a degree and runs two frames.
 */
using Data;
using Example;
using UnityEngine;
using Xunit;
using Selectable = Spaceship.Props.Selectable;

namespace Tests
{
    /// <summary>Pointing at props.</summary>
    public class PointingTests : SceneTest
    {
        private static Selectable Current => Toolbox.Instance.Get<PlayerData>().CurrentSelectable;

        private static Selectable Prop(Vector3 position, bool colliderOnChild = false)
        {
            // With colliderOnChild the root sits on the Default layer without its collider, and a
            // Selectable-layer child "Part" carries the only collider.
            var go = GameScene.Prop("Prop", position, Vector3.one * 0.2f, colliderOnChild ? "Default" : "Selectable");
            if (colliderOnChild)
            {
                // DestroyImmediate removes the collider before the child is built and the prop is
                // activated.
                Object.DestroyImmediate(go.GetComponent<BoxCollider>());
                GameScene.Prop("Part", Vector3.zero, Vector3.one * 0.2f, "Selectable", go.transform);
            }
            var selectable = go.AddComponent<Selectable>();
            GameScene.Activate(go);
            return selectable;
        }

        private static Outline.Outline Outline(Selectable s) => s.GetComponent<Outline.Outline>();

        private static void Turn(float degrees)
        {
            Host.MoveMouse(degrees * 10, 0);
            Step(2);
        }

        [Fact]
        public void PropAheadIsHoveredLabelledAndClickedUntilLookedAway()
        {
            var prop = Prop(new Vector3(0, 0.8f, 1.5f));
            prop.selectableData.label = "Observer";
            prop.selectableData.secondLabel = "Prendre";
            prop.selectableData.sprite = Resources.Load<Sprite>("USB");
            prop.selectableData.spriteScale = 0.5f;
            int left = 0, right = 0;
            prop.selectableData.onLeftClick.AddListener(() => left++);
            prop.selectableData.onRightClick.AddListener(() => right++);
            Step(2);

            Assert.Same(prop, Current);
            Assert.Equal(Color.green, Outline(prop).color);
            Assert.Equal(1f, Outline(prop).alpha);
            var hovered = Frame.Hovered;
            Assert.Equal(new[] { "Observer", "Prendre" }, new[] { hovered.labels[0].text, hovered.labels[1].text });
            Assert.True(hovered.labels[1].enabled);
            Assert.Equal(Color.green, hovered.labels[0].color);
            Assert.True(hovered.icons[0].enabled);
            Assert.False(hovered.icons[1].enabled);
            Assert.Equal(Vector3.one * 0.5f, hovered.icons[0].transform.localScale);
            // A padding of 50 is expected while the prop's sprite is shown, and 0 when there is
            // none.
            Assert.Equal(50, hovered.layoutGroup.padding.left);
            Assert.Equal(Color.white, Frame.UI.cursor.color);

            Click();
            Click(KeyCode.Mouse1);
            Click(KeyCode.Mouse1);
            // One left and two right clicks reach the listeners only while the prop is selected.
            Assert.Equal((1, 2), (left, right));

            // Turning 90° away clears the selection. The outline turns white, the labels hide and
            // the padding returns to 0, so a click calls nothing.
            Turn(90);
            Assert.Null(Current);
            Assert.Equal(Color.white, Outline(prop).color);
            Assert.False(hovered.labels[0].enabled);
            Assert.Equal(0, hovered.layoutGroup.padding.left);
            Click();
            Assert.Equal(1, left);
        }

        [Fact]
        public void OnlyTheNearestEnabledPropWithinReachIsSelectedAndOutlinesFadeWithDistance()
        {
            var near = Prop(new Vector3(0, 0.8f, 1.5f));
            var behind = Prop(new Vector3(0, 0.8f, 2.2f));
            var far = Prop(new Vector3(3f, 0.8f, 0));
            var gone = Prop(new Vector3(4.5f, 0.8f, 0));
            var part = Prop(new Vector3(-1.5f, 0.8f, 0), colliderOnChild: true);
            Step(2);
            Assert.Same(near, Current);
            Assert.Equal(Color.white, Outline(behind).color);
            Assert.Equal(0, Frame.Hovered.layoutGroup.padding.left);
            Assert.True(Frame.Hovered.labels[0].enabled);

            // A disabled prop is not selected, and its outline alpha drops to 0.
            near.enabled = false;
            Step();
            Assert.Null(Current);
            Assert.Equal(0f, Outline(near).alpha);

            // Facing +x nothing is close enough to select: the outline alpha is 0.5 at 3 m and 0
            // at 4.5 m.
            Turn(90);
            Assert.Null(Current);
            Assert.Equal(0.5f, Outline(far).alpha, 3);
            Assert.Equal(0f, Outline(gone).alpha);

            // Turning another 180° faces −x, where the prop is found through its child's collider.
            Turn(180);
            Assert.Same(part, Current);
            Assert.Equal(Color.green, part.GetComponentInChildren<Outline.Outline>().color);
        }
    }
}
