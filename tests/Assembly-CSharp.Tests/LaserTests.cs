/*
 * Exercises the laser puzzle by laying out emitters, mirrors and receivers at height 1, stepping
 * frames, then checking posted sound events, the LaserPuzzle completed flag, receiver emissive
 * colour and the VisualEffect beam segments under an emitter. The constructor prepares one Beam
 * prefab that every emitter receives and a Receivers parent holding LaserComplete, under which
 * each Receiver is placed. BuildRoom joins the helpers into the two-emitter room that the first
 * two tests use.
 */
using System.Linq;
using Data;
using Example;
using Puzzle;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

namespace Tests
{
    /// <summary>The laser.</summary>
    public class LaserTests : SceneTest
    {
        private readonly GameObject _beam, _receivers;

        public LaserTests()
        {
            _beam = GameScene.Object("Beam", GameScene.Object("Prefabs").transform);
            _beam.AddComponent<VisualEffect>();
            _receivers = GameScene.Object("Receivers");
            _receivers.AddComponent<LaserComplete>();
        }

        private static Vector3 At(float x, float z) => new Vector3(x, 1f, z);

        private GameObject Emitter(float x, float z)
        {
            var emitter = GameScene.Object("Emitter", null, At(x, z));
            // A yaw of 90° turns the emitter's forward from +z to +x, toward the mirrors and
            // receivers.
            emitter.transform.rotation = Quaternion.Euler(0, 90f, 0);
            GameScene.Set(emitter.AddComponent<LaserEmitter>(), "prefabsLaser", _beam);
            return emitter;
        }

        private static LaserReflex Mirror(float x, float z, float yaw, GameObject respawn = null)
        {
            // At yaw 45 the 0.1-thick mirror's normal is (0.707, 0, 0.707), so a beam going +x
            // leaves along −z and one going −z leaves along +x.
            var mirror = GameScene.Prop("Mirror", At(x, z), new Vector3(1.5f, 1f, 0.1f));
            mirror.transform.rotation = Quaternion.Euler(0, yaw, 0);
            mirror.AddComponent<Rigidbody>();
            var reflex = mirror.AddComponent<LaserReflex>();
            GameScene.Set(reflex, "respawnCollider", respawn);
            return reflex;
        }

        private LaserReceiver Receiver(float z)
        {
            var receiver = GameScene.Prop("Receiver", At(8f, z), new Vector3(0.2f, 1f, 1f), "Default", _receivers.transform);
            return receiver.AddComponent<LaserReceiver>();
        }

        private static VisualEffect[] Segments(GameObject emitter) => emitter.GetComponentsInChildren<VisualEffect>();

        private static bool Solved => Toolbox.Instance.Get<GameData>().GetPuzzle<LaserPuzzle>().completed;

        /// <summary>
        /// The emitter at z = 10 fires into the mirror at (4, 10), then along −z to the mirror at
        /// (4, 6), then into the receiver at z = 6. The emitter at z = 3 fires straight into the
        /// receiver at z = 3. The z = 6 receiver is returned because it is the one a wall can
        /// block.
        /// </summary>
        private LaserReceiver BuildRoom(out GameObject emitter)
        {
            emitter = Emitter(0, 10f);
            var first = Receiver(6f);
            Receiver(3f);
            GameScene.Activate(emitter, Emitter(0, 3f), Mirror(4f, 10f, 45f).gameObject, Mirror(4f, 6f, 45f).gameObject, _receivers);
            return first;
        }

        [Fact]
        public void BeamsReflectedIntoEveryReceiverCompleteThePuzzleOnce()
        {
            var receiver = BuildRoom(out var emitter);
            Step(2);
            Assert.Equal(new[] { "EnigmeGene", "LaserOn", "LaserOn" }, Posted.OrderBy(p => p));
            Assert.True(Solved);
            // Receiver colours use 0–255 style values: green (0, 100, 0) when lit, and red (200,
            // 0, 0) when blocked in the wall test.
            Assert.Equal(new Color(0, 100, 0, 255), receiver.GetComponent<Renderer>().material.GetColor("_EmissiveColor"));

            var segments = Segments(emitter);
            Assert.Equal(At(0, 10f), segments[0].transform.position);
            // Each leg starts at the previous hit point. It runs from x 0 to 3.93 on the first
            // mirror's face, then from z 10 to 6.14 on the second mirror, then from x 3.93 to 7.9
            // on the receiver's face. That gives 3.93, 3.86 and 3.97.
            Assert.Equal(new[] { 3.93f, 3.86f, 3.97f }, segments.Select(s => Mathf.Round(s.GetFloat("Distance") * 100f) / 100f));
            Assert.Equal(0f, Vector3.Distance(Vector3.right, segments[2].transform.forward), 3);

            // Thirty more frames must add no events and no segments while nothing in the layout
            // changes.
            Step(30);
            Assert.Equal((3, 3), (Posted.Length, Segments(emitter).Length));
        }

        [Fact]
        public void BeamStoppedByAWallCompletesNothingUntilTheWallGoes()
        {
            // The wall at x = 6 spans z 5 to 7, so it cuts only the last leg of the bouncing beam.
            var wall = GameScene.Prop("Wall", At(6f, 6f), new Vector3(0.2f, 2f, 2f));
            GameScene.Activate(wall);
            var blocked = BuildRoom(out var emitter);
            Step(10);
            Assert.Equal(new[] { "LaserOn" }, Posted);
            Assert.False(Solved);
            Assert.Equal(new Color(200, 0, 0, 255), blocked.GetComponent<Renderer>().material.GetColor("_EmissiveColor"));
            // The blocked leg ends on the wall face at x = 5.9, and 5.9 − 3.93 = 1.97.
            Assert.Equal(1.97f, Segments(emitter)[2].GetFloat("Distance"), 2);

            wall.transform.position = At(6f, 0);
            Step(2);
            Assert.True(Solved);
            Assert.Equal("EnigmeGene", Posted.Last());
        }

        [Fact]
        public void BouncingBeamIsCappedAtFiveSegmentsAndTheSurplusIsDestroyed()
        {
            var emitter = Emitter(0, 20f);
            // The two yaw-90 mirrors at x = ±3 face each other, so the beam would bounce without
            // end. The emitter must stop at five segments.
            var near = Mirror(3f, 20f, 90f);
            GameScene.Activate(emitter, near.gameObject, Mirror(-3f, 20f, 90f).gameObject);
            Step(2);
            var segments = Segments(emitter);
            Assert.Equal(5, segments.Length);

            // At yaw 60 the normal is (0.866, 0, 0.5), which reflects +x into (−0.5, 0, −0.866).
            // That leg hits nothing, and a distance of 15 is expected for it.
            near.transform.rotation = Quaternion.Euler(0, 60f, 0);
            Step();
            Assert.Equal(segments.Take(2), Segments(emitter));
            Assert.Equal(15f, segments[1].GetFloat("Distance"));
            Assert.Equal(0f, Vector3.Distance(new Vector3(-0.5f, 0, -0.866f), segments[1].transform.forward), 3);
            // Unity's bool conversion is false for destroyed objects, so this checks that the
            // third to fifth segments were destroyed while the first two were kept.
            Assert.False(segments[2] || segments[3] || segments[4]);
        }

        [Fact]
        public void MirrorReturnsToItsSpawnWhenFallingOrEnteringItsRespawnZone()
        {
            GameObject zone = GameScene.Object("Respawn", null, At(0, 40f)), other = GameScene.Object("Other", null, At(5f, 40f));
            zone.AddComponent<BoxCollider>().isTrigger = other.AddComponent<BoxCollider>().isTrigger = true;
            var mirror = Mirror(0, 30f, 45f, zone);
            GameScene.Activate(zone, other, mirror.gameObject, Mirror(5f, 30f, 0).gameObject);
            // The log is cleared so that only the first step counts. The yaw-0 mirror has no
            // respawn collider and must log the error.
            Debug.Messages.Clear();
            Step();
            Assert.Equal(new[] { "Error: Respawn Collider NULL" }, Debug.Messages.Where(m => m.Contains("Respawn")));

            Vector3 Drop(Vector3 to)
            {
                mirror.transform.position = to;
                mirror.transform.rotation = Quaternion.identity;
                if (mirror.TryGetComponent(out Rigidbody body)) body.velocity = Vector3.down;
                Step();
                return mirror.transform.position;
            }

            Vector3 spawn = At(0, 30f), low = Vector3.down * 9.9f;
            // The fall limit lies between y = −9.9 and −10.1. At −10.1 the mirror returns to (0,
            // 1, 30) with yaw 45 and zero velocity.
            Assert.Equal(low, Drop(low));
            Assert.Equal((spawn, 45f, Vector3.zero), (Drop(Vector3.down * 10.1f), Mathf.Round(mirror.transform.eulerAngles.y), mirror.GetComponent<Rigidbody>().velocity));
            // Only its own respawn zone counts: the other trigger leaves the mirror where it was
            // placed.
            Assert.Equal(At(5f, 40f), Drop(At(5f, 40f)));
            Assert.Equal(spawn, Drop(At(0, 40f)));

            // With no Rigidbody even y = −19.8 is kept. Restoring the Rigidbody respawns the
            // mirror on the next frame.
            mirror.DisabledRigidbody();
            Assert.Null(mirror.GetComponent<Rigidbody>());
            Assert.Equal(low * 2, Drop(low * 2));
            mirror.EnabledRigidbody();
            Step();
            Assert.Equal(spawn, mirror.transform.position);
        }
    }
}
