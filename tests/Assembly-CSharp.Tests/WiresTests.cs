/*
 * Builds a WireBox with five wire and five cut-wire prefabs 0.2 apart along x, a light and two
 * cursor sprites, plus a door whose PuzzleButtonDoor is tied to the wires puzzle. Wires are aimed
 * at by yaw, and Wires lists the box's children sorted by the digit in each name so their states
 * can be compared by index. The tests cut wires by aiming and clicking, then check the sounds,
 * outlines, cursor image and light, the puzzle's completed flag, and whether the door button
 * opens.
 */
using System.Linq;
using Data;
using Example;
using Objects;
using Puzzle;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The wires.</summary>
    public class WiresTests : SceneTest
    {
        private readonly WireBox _box;
        private readonly PuzzleButtonDoor _button;
        private readonly Door _door;

        public WiresTests()
        {
            var prefabs = GameScene.Object("Prefabs").transform;
            var box = GameScene.Object("WireBox", null, new Vector3(0, 0.8f, 1.5f));
            _box = box.AddComponent<WireBox>();
            for (int i = 0; i < 5; i++)
            {
                // Slot i holds the intact wire and the cut wire for the same position; cutting or
                // mending swaps one clone for the other.
                _box.wirePrefabs[i] = Wire("Wire", i, prefabs);
                _box.cutWirePrefabs[i] = Wire("Cut", i, prefabs);
            }
            _box.light = box.AddComponent<Light>();
            _box.wireOnSprite = Resources.Load<Sprite>("Sprites/1");
            _box.wireOffSprite = Resources.Load<Sprite>("Sprites/2");

            var frame = GameScene.Object("Door Frame", null, new Vector3(3f, 0, 1.2f));
            _door = GameScene.Prop("Door", new Vector3(1f, 1.5f, 0), new Vector3(0.2f, 3f, 2f), "Default", frame.transform).AddComponent<Door>();
            _button = GameScene.Prop("Button", new Vector3(-1.8f, 0.8f, 0), new Vector3(0.1f, 0.2f, 0.2f), "Selectable", frame.transform).AddComponent<PuzzleButtonDoor>();
            _button.puzzleType = Puzzle.Puzzle.Type.Wires;
            GameScene.Set(_button, "doors", new[] { _door });
            GameScene.Set(_door, "duration", 1f);
            GameScene.Activate(box, frame);
            Step();
        }

        private static GameObject Wire(string name, int i, Transform prefabs)
        {
            // Wire i sits at x = 0.2 × (i - 2), so wires 0 to 4 run from -0.4 to 0.4 with wire 2
            // in the middle.
            var wire = GameScene.Prop(name + i, new Vector3(0.2f * (i - 2), 0, 0), new Vector3(0.1f, 0.3f, 0.05f), "Default", prefabs);
            // Outlines start disabled; Outlined reads them to tell which wire is under aim.
            wire.AddComponent<Outline.Outline>().enabled = false;
            return wire;
        }

        private static bool Solved => Toolbox.Instance.Get<GameData>().GetPuzzle<WiresPuzzle>().completed;


        /// <summary>
        /// Turns a wire index into a yaw; wire 1 at x = -0.2 gives atan2(-0.2, 1.475), about -7.7°.
        /// </summary>
        private void Aim(int wire) => Look(Mathf.Atan2(0.2f * (wire - 2), 1.475f) * Mathf.Rad2Deg);

        private void Cut(params int[] wires)
        {
            foreach (var w in wires) { Aim(w); Click(); }
        }

        /// <summary>
        /// n[^8] is the digit just before "(Clone)" in both "Wire3(Clone)" and "Cut3(Clone)", so
        /// sorting puts the children in position order.
        /// </summary>
        private string[] Wires => Enumerable.Range(0, _box.transform.childCount).Select(i => _box.transform.GetChild(i).name).OrderBy(n => n[^8]).ToArray();

        private bool Outlined(int wire) => _box.transform.GetChild(wire).GetComponent<Outline.Outline>().enabled;

        [Fact]
        public void CuttingOneTwoAndThreeCompletesThePuzzleAndUnlocksTheDoor()
        {
            Aim(1);
            // Only the aimed wire is outlined, and the cursor image shows the on sprite in the
            // wire's colour.
            Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(Outlined));
            var image = Frame.UI.underCursorImage;
            Assert.True(image.enabled && image.sprite == _box.wireOnSprite);
            Assert.Equal(new Color(0.18f, 0.21f, 0.74f, 1f), image.color);

            Click();
            // Cutting posts one sound, replaces child 1 with its cut clone and switches the cursor
            // to the off sprite.
            Assert.Equal(new[] { "WirePlugOff" }, Posted);
            Assert.Equal(new[] { "Wire0(Clone)", "Cut1(Clone)", "Wire2(Clone)", "Wire3(Clone)", "Wire4(Clone)" }, Wires);
            Assert.Same(_box.wireOffSprite, image.sprite);

            // At 45° the door button at x = 1.2, z = 1.2 is aimed; before the puzzle is solved it
            // posts the refusal event.
            Look(45f);
            Click();
            Assert.Equal("Carte_Magn_NonValide", Posted.Last());

            Cut(2, 3);
            // Cutting 1, 2 and 3 completes it, with the success sound, a green light, the cursor
            // image hidden and no outline left on.
            Assert.True(Solved);
            Assert.Equal(new[] { "WirePlugOff", "Carte_Magn_NonValide", "WirePlugOff", "WirePlugOff", "Wires_Success" }, Posted);
            Assert.Equal(Color.green, _box.light.color);
            Assert.False(image.enabled);
            Assert.DoesNotContain(_box.GetComponentsInChildren<Outline.Outline>(), o => o.enabled);

            Look(45f);
            Assert.Equal("Ouvrir", _button.selectableData.label);
            Click();
            // After completion the button reads Ouvrir, and clicking it posts the valid event and
            // opens the door.
            Assert.Equal(new[] { "Carte_Magn_Valide", "Door_Open" }, Posted.Skip(5));
            Assert.Equal(Door.State.Opening, _door.state);
        }

        [Fact]
        public void WrongPatternDoesNotCompleteAndMendingFixesIt()
        {
            // With wire 4 also cut the puzzle stays unsolved; clicking 4 again mends it with
            // WirePlugOn, and that completes it.
            Cut(1, 2, 4, 3);
            Assert.False(Solved);

            Cut(4);
            Assert.Equal(new[] { "WirePlugOff", "WirePlugOff", "WirePlugOff", "WirePlugOff", "WirePlugOn", "Wires_Success" }, Posted);
            Assert.True(Solved && Wires[4] == "Wire4(Clone)");

            // Once solved, wire 0 can no longer be cut and no sound is posted.
            Cut(0);
            Assert.Equal("Wire0(Clone)", Wires[0]);
            Assert.Equal(6, Posted.Length);
        }

        [Fact]
        public void OnlyAWireWithinTwoUnitsIsPickedAndTheCursorImageIsLeftToOthersOtherwise()
        {
            // Backing off for 0.25 s puts wire 2 out of the two-unit reach, so the click does
            // nothing and the cursor image, enabled by hand here, is left alone.
            Hold(0.25f, KeyCode.S);
            Frame.UI.underCursorImage.enabled = true;
            Click();
            Assert.Empty(Posted);
            Assert.True(!Outlined(2) && Frame.UI.underCursorImage.enabled);

            // Walking back restores reach, so the wire is outlined and the cursor takes its
            // colour; looking 20° away clears both.
            Hold(0.25f, KeyCode.Z);
            Step();
            Assert.True(Outlined(2));
            Assert.Equal(new Color(0.59f, 0.15f, 0.15f, 1f), Frame.UI.underCursorImage.color);
            Look(20f);
            Assert.False(Outlined(2) || Frame.UI.underCursorImage.enabled);
        }
    }
}
