/*
 * Tests the wire box that puts out the fire. BuildBox creates three whole and three cut wire
 * prefabs, the box light and the fire objects, then activates them and steps once. Aim turns the
 * view toward a wire, and Cut clicks each listed wire in order, switching it between cut and
 * whole. The tests check the puzzle flag in GameData, the posted sounds and when each part of the
 * fire stops.
 */
using System.Linq;
using Data;
using Example;
using Objects;
using Puzzle;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

namespace Tests
{
    /// <summary>The second wires and the fire.</summary>
    public class FireTests : SceneTest
    {
        private WireBox1 _box;

        private void BuildBox()
        {
            var prefabs = GameScene.Object("Prefabs").transform;
            var box = GameScene.Object("WireBox1", null, new Vector3(0, 0.8f, 1.5f));
            _box = box.AddComponent<WireBox1>();
            for (int i = 0; i < 3; i++)
            {
                // Slot i of both arrays holds the whole and the cut form of the same wire.
                _box.wirePrefabs[i] = Wire("Wire", i, prefabs);
                _box.cutWirePrefabs[i] = Wire("Cut", i, prefabs);
            }
            _box.light = box.AddComponent<Light>();
            _box.wireOffSprite = Resources.Load<Sprite>("Sprites/2");
            var fire = GameScene.Object("Fire", null, new Vector3(0, 0, 6f)).transform;
            _box.fire = GameScene.Object("Flames", fire).AddComponent<ParticleSystem>();
            _box.extinction = GameScene.Object("Extinction", fire).AddComponent<ParticleSystem>();
            _box.fog = GameScene.Object("Fog", fire).AddComponent<VisualEffect>();
            _box.fireHitBox = GameScene.Object("HitBox", fire);
            (_box.Sound = GameScene.Object("Sound", fire)).SetActive(false);
            _box.fireLight = GameScene.Object("Light", fire);
            GameScene.Activate(box, fire.gameObject);
            Step();
        }

        private static GameObject Wire(string name, int i, Transform prefabs)
        {
            // The wires sit at x -0.2, 0 and 0.2 for i 0 to 2.
            var wire = GameScene.Prop(name + i, new Vector3(0.2f * (i - 1), 0, 0), new Vector3(0.1f, 0.3f, 0.05f), "Default", prefabs);
            wire.AddComponent<Outline.Outline>().enabled = false;
            return wire;
        }

        private static bool Solved => Toolbox.Instance.Get<GameData>().GetPuzzle<SecondWiresPuzzle>().completed;

        private void Aim(int wire)
        {
            // Wire 2: atan2(0.2, 1.475) is about 7.7 degrees. Wire 0 gives about -7.7, and wire 1
            // is straight ahead.
            Look(Mathf.Atan2(0.2f * (wire - 1), 1.475f) * Mathf.Rad2Deg);
        }

        private void Cut(params int[] wires)
        {
            foreach (var w in wires) { Aim(w); Click(); }
        }

        [Fact]
        public void MendingWireZeroAndCuttingWireOnePutsOutTheFire()
        {
            BuildBox();
            Assert.False(_box.extinction.isPlaying);
            // Wire 0 starts cut, as the box's first child is a Cut0 clone.
            Assert.Equal("Cut0(Clone)", _box.transform.GetChild(0).name);
            Aim(0);
            // Aiming at a wire shows the off sprite under the cursor.
            Assert.Same(_box.wireOffSprite, Frame.UI.underCursorImage.sprite);

            Cut(0, 1);
            Assert.Equal(new[] { "WirePlugOn", "WirePlugOff", "Wires_Success" }, Posted);
            Assert.True(Solved);
            Assert.Equal(Color.green, _box.light.color);
            Assert.True(_box.extinction.isPlaying && _box.Sound.activeSelf);

            // The flames and hit box stop between 2.9 and 3.1 s after success, and StopFire is
            // posted.
            Wait(2.9f);
            Assert.True(_box.fire.isPlaying && _box.fireHitBox.activeSelf);
            Wait(0.2f);
            Assert.False(_box.fire.isPlaying || _box.fireHitBox.activeSelf || _box.fireLight.activeSelf);
            Assert.Equal("StopFire", Posted.Last());

            // The fog and the extinction particles stop between 7.9 and 8.2 s after success.
            Wait(4.8f);
            Assert.True(_box.fog.isPlaying && _box.extinction.isPlaying);
            Wait(0.3f);
            Assert.False(_box.fog.isPlaying || _box.extinction.isPlaying);
        }

        [Fact]
        public void WireTwoIsIgnoredAndWireZeroMustBeMended()
        {
            BuildBox();
            // Cutting wires 1 and 2 while wire 0 is still cut does not solve the puzzle. The cut
            // wire 2 does not block solving once wire 0 is mended.
            Cut(1, 2);
            Assert.False(Solved || _box.extinction.isPlaying);

            Cut(0);
            Assert.True(Solved);
            Assert.Equal(new[] { "WirePlugOff", "WirePlugOff", "WirePlugOn", "Wires_Success" }, Posted);
        }
    }
}
