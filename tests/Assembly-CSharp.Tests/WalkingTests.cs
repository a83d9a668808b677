/*
 * Tests the player controller, camera and flashlight in an empty scene. Movement is read from the
 * player's position, head bob from the camera's local height, footsteps from posted sound events
 * and their frames, and the walking surface from the Material switch. Trigger zones tagged with a
 * surface name are placed ahead along z. Other tests check that mouse look turns body and camera
 * within a pitch clamp, that the ended game state freezes everything, and that a camera without
 * scene settings disables itself while walking goes on.
 */
using System.Collections.Generic;
using Data;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Walking and looking.</summary>
    public class WalkingTests : SceneTest
    {
        private Vector3 Pos => Frame.Player.transform.position;
        private Transform Cam => Frame.Camera.transform;

        /// <summary>
        /// Makes a 4 × 2 × 3 trigger box centred at z, so it spans z - 1.5 to z + 1.5, tagged with
        /// the surface name.
        /// </summary>
        private static void Zone(string tag, float z)
        {
            var zone = GameScene.Object(tag, null, new Vector3(0, 1, z));
            zone.tag = tag;
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 2, 3);
            GameScene.Activate(zone);
        }

        /// <summary>
        /// Takes raw mouse deltas rather than a yaw, then steps one frame so the move is applied.
        /// </summary>
        private void Look(float dx, float dy)
        {
            Host.MoveMouse(dx, dy);
            Step();
        }

        [Fact]
        public void HeldZWalksThreeUnitsASecondWithFootstepsAndHeadBobbing()
        {
            Host.Press(KeyCode.Z);
            float low = 1, high = 0;
            // Over 60 frames the camera's lowest and highest local heights are recorded; the check
            // that z reaches 3 shows this is one second at 3 units per second.
            for (int i = 0; i < 60; i++)
            {
                Step();
                low = Mathf.Min(low, Cam.localPosition.y);
                high = Mathf.Max(high, Cam.localPosition.y);
            }
            Assert.Equal(3f, Pos.z, 2);
            // Bobbing stays within about 0.006 of the rest height 0.8, and the height settles back
            // to 0.8 after release.
            Assert.InRange(low, 0.794f, 0.799f);
            Assert.InRange(high, 0.801f, 0.806f);
            Wait(1.2f);
            Host.Release(KeyCode.Z);
            Wait(1f);
            Assert.Equal(0.8f, Cam.localPosition.y, 4);

            // The first step is posted at frame 30 or 31 and then one every 35 to 37 frames,
            // giving three over the 2.2 s walk.
            Assert.Equal(new[] { "FootStep", "FootStep", "FootStep" }, Posted);
            var frames = AkSoundEngine.Posted.ConvertAll(p => p.Frame);
            Assert.InRange(frames[0], 30, 31);
            Assert.InRange(frames[1] - frames[0], 35, 37);
            Assert.InRange(frames[2] - frames[1], 35, 37);
            Assert.Equal("Basic", AkSoundEngine.GetSwitch("Material", Frame.Player));
        }

        [Fact]
        public void ShiftRunsOneAndAHalfTimesFasterAndDiagonalsAreNoFaster()
        {
            Hold(1f, KeyCode.Z, KeyCode.LeftShift);
            // Running for one second covers 4.5 units, 1.5 × 3, and posts two footsteps.
            Assert.Equal(4.5f, Pos.z, 2);
            Assert.Equal(2, Posted.Length);

            Frame.Player.transform.position = Vector3.zero;
            // Z with D still covers 3 units, split evenly between x and z, about 2.12 each.
            Hold(1f, KeyCode.Z, KeyCode.D);
            Assert.Equal(3f, Pos.magnitude, 2);
            Assert.Equal(Pos.x, Pos.z, 3);
        }

        [Fact]
        public void FootstepMaterialFollowsTheTaggedZoneLastEnteredAndReturnsToBasicOnLeaving()
        {
            // The Gene zone spans z 1 to 4 and the Glass zone z 5 to 8; three seconds of walking
            // passes through both and out of them, and the Gene tag gives the Metal switch.
            Zone("Gene", 2.5f);
            Zone("Glass", 6.5f);
            var materials = new List<string>();
            Host.Press(KeyCode.Z);
            for (int i = 0; i < 180; i++)
            {
                int count = Posted.Length;
                Step();
                // The switch is sampled only on frames where a new event was posted, so there is
                // one entry per footstep.
                if (Posted.Length > count) materials.Add(AkSoundEngine.GetSwitch("Material", Frame.Player));
            }
            Assert.Equal(new[] { "Metal", "Metal", "Glass", "Glass", "Basic" }, materials);
        }

        [Fact]
        public void MouseTurnsBodyAndCameraWithinEightyDegreesAndFTogglesTheFollowingFlashlight()
        {
            Step();
            Assert.False(Frame.Flashlight.activeSelf);
            Assert.Null(Frame.Flashlight.transform.parent);
            Click(KeyCode.F);
            Assert.True(Frame.Flashlight.activeSelf);

            Look(100, 0);
            Assert.Equal(10f, Frame.Player.transform.eulerAngles.y, 2);
            Look(0, 1000);
            // Pitch is clamped to 80°: a large upward move gives 280, which is -80, and six large
            // downward moves stop at 80.
            Assert.Equal(280f, Cam.localEulerAngles.x, 2);
            for (int i = 0; i < 6; i++) Look(0, -300);
            Assert.Equal(80f, Cam.localEulerAngles.x, 2);

            Hold(1f, KeyCode.Z);
            // The flashlight has no parent, yet it follows the camera's position and rotation.
            Assert.Equal(Cam.position, Frame.Flashlight.transform.position);
            Assert.True(Quaternion.Angle(Cam.rotation, Frame.Flashlight.transform.rotation) < 0.1f);
            Click(KeyCode.F);
            Assert.False(Frame.Flashlight.activeSelf);
        }

        [Fact]
        public void NothingMovesOnceTheGameHasEnded()
        {
            Step();
            // Once the state is End, walking, looking, the flashlight toggle and footsteps all
            // stop.
            Toolbox.Instance.Get<GameData>().state = GameData.State.End;
            Hold(1f, KeyCode.Z);
            Look(100, 100);
            Click(KeyCode.F);
            Assert.Equal(Vector3.zero, Pos);
            Assert.Equal(Quaternion.identity, Cam.rotation);
            Assert.False(Frame.Flashlight.activeSelf);
            Assert.Empty(Posted);
        }

        [Fact]
        public void CameraWithoutSceneSettingsWarnsAndStopsLookingWhileThePlayerStillWalks()
        {
            // Clearing sceneSettings before the first Step makes the controller warn and disable
            // itself, so look input is ignored while walking still covers 3 units.
            Frame.CameraController.depthOfFieldData.sceneSettings = null;
            Step();
            Assert.Contains("Warning: No SceneSettings given in DepthOfFieldController (Main Camera).", UnityEngine.Debug.Messages);
            Assert.False(Frame.CameraController.enabled);
            Look(100, 100);
            Hold(1f, KeyCode.Z);
            Assert.Equal(Quaternion.identity, Cam.rotation);
            Assert.Equal(3f, Pos.z, 2);
        }
    }
}
