/*
 * Builds trigger zones, props and crates with the GameScene helpers, drives the player with held
 * keys and fixed steps, then checks posted sound events, which props are active, the camera offset
 * and the board rotation. Zone adds a trigger box and activates the object before adding the event
 * component T. Prop puts objects under one shared "Props" root, and that root is activated only
 * after a test has wired its zones. Crate makes a rigidbody object that is not the player, so the
 * tests can show that zones ignore other bodies.
 */
using System.Linq;
using Common;
using Example;
using GameEvent;
using Objects;
using PuzzleE;
using Spaceship.Props;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Zone events, the camera shake, leaving rooms and the tilting board.</summary>
    public class ZoneEventTests : SceneTest
    {
        /// <summary>
        /// Root of every prop. Assertions find its children by name to read activeSelf.
        /// </summary>
        private readonly GameObject _props;

        public ZoneEventTests() => _props = GameScene.Object("Props");

        /// <summary>
        /// The box is centred at (0, 1, z). With the default z of 3, the tests reach it by holding
        /// Z for one second.
        /// </summary>
        private static T Zone<T>(Vector3 size, float z = 3f) where T : Component
        {
            var go = GameScene.Object(typeof(T).Name, null, new Vector3(0, 1, z));
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            GameScene.Activate(go);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Props start inactive by default, so an assertion shows which ones an event switched on.
        /// Spark is the exception: it starts active and is expected off afterwards.
        /// </summary>
        private GameObject Prop(string name, bool active = false)
        {
            var go = GameScene.Object(name, _props.transform);
            go.SetActive(active);
            return go;
        }

        private static GameObject Crate(Vector3 position)
        {
            var crate = GameScene.Prop("Crate", position, Vector3.one);
            crate.AddComponent<Rigidbody>();
            GameScene.Activate(crate);
            return crate;
        }

        [Fact]
        public void PlayerWalkingInFiresEveryZoneEvent()
        {
            var size = new Vector3(4, 2, 1);
            Zone<EventEnterRoom>(size).NamePisteAudio = "Lab";
            Zone<EventMusicSound>(size).NumPisteAudio = 2;
            Zone<GameEventSound>(size).NumPisteAudio = 3;
            Zone<GameEventSound2>(size).NumPisteAudio = 1;
            var pipe = Zone<PipeExploseEvent>(size);
            GameScene.Set(pipe, "smoke", Prop("Pipe Smoke"));
            GameScene.Set(pipe, "sound", Prop("Pipe Sound"));
            var fire = Zone<FireExplosionEvent>(size);
            GameScene.Set(fire, "fire", Prop("Fire"));
            GameScene.Set(fire, "fog", Prop("Fog"));
            GameScene.Set(fire, "spark", Prop("Spark", true));
            var opener = Prop("Opener", true).AddComponent<DoorOpener>();
            GameScene.Set(opener, "doors", new[] { Prop("Door", true).AddComponent<Door>() });
            // The opener starts disabled so that the check below shows the fire event enabled it.
            opener.enabled = false;
            GameScene.Set(fire, "Door", opener);
            var radio = Zone<RadioGameEvent>(size);
            radio.radio = Prop("Radio", true).AddComponent<SoundPlayer>();
            radio.radio.startEvent.Name = "Radio_On";
            radio.radio.targetObject = radio.radio.gameObject;
            // The Selectable starts disabled, and the radio event is expected to enable it.
            radio.radio.gameObject.AddComponent<Selectable>().enabled = false;
            var first = Zone<FirstGameEvent>(size);
            first.lightsAnimation = Prop("Lights", true).AddComponent<Animation>();
            var alert = Zone<SoundAlert>(size);
            alert.Sound = Prop("Alert Sound");
            alert.machine = GameScene.Object("Machine").AddComponent<Machine>();
            GameScene.Activate(_props);

            Hold(1f, KeyCode.Z);
            // Walking posts FootStep, so it is filtered out. Sorting makes the check independent
            // of the order in which the zones fire.
            Assert.Equal(new[] { "Ambiance_Creepy2", "Ambiance_Creepy3", "Ambiance_EnterRoom_Lab", "BoomPipeline", "ExplodeFire", "JumpScare", "JumpScare1", "Radio_On" },
                Posted.Where(n => n != "FootStep").OrderBy(n => n));
            // The radio event must post on the radio's own object.
            Assert.Same(radio.radio.gameObject, AkSoundEngine.Posted.Single(i => i.EventName == "Radio_On").GameObject);
            Assert.True(radio.radio.GetComponent<Selectable>().enabled && opener.enabled);
            Assert.Equal(new[] { true, true, true, true, false, true, true },
                new[] { "Pipe Smoke", "Pipe Sound", "Fire", "Fog", "Spark", "Alert Sound", "Lights" }.Select(n => _props.transform.Find(n).gameObject.activeSelf));
            Assert.Equal(1, first.lightsAnimation.playCount);
            Assert.Equal("Started", alert.machine.state);
            // Afterwards only these two GameEvent objects are expected to be found.
            Assert.Equal(new[] { "FirstGameEvent", "RadioGameEvent" }, Object.FindObjectsOfType<GameEvent.GameEvent>().Select(e => e.name).OrderBy(n => n));
        }

        [Fact]
        public void OnlyThePlayerFiresAZoneAndOnlyOnce()
        {
            var first = Zone<FirstGameEvent>(new Vector3(4, 2, 1));
            first.lightsAnimation = _props.AddComponent<Animation>();
            // The crate drops inside the zone at z = 3. Two steps with no play show that a
            // non-player body does not fire it.
            Crate(new Vector3(0, 0.5f, 3f));
            Step(2);
            Assert.Equal(0, first.lightsAnimation.playCount);

            // Z walks in, S walks back out and Z enters again, yet the play count stays at 1.
            Hold(1f, KeyCode.Z);
            Hold(1f, KeyCode.S);
            Hold(1f, KeyCode.Z);
            Assert.Equal(1, first.lightsAnimation.playCount);
        }

        [Fact]
        public void ShakeMovesTheCameraAroundItsRestFadesOutAndPutsItBack()
        {
            Zone<FirstGameEvent>(new Vector3(4, 2, 1)).lightsAnimation = _props.AddComponent<Animation>();
            Step();
            Frame.Player.transform.position = new Vector3(0, 0, 3f);
            // Samples 421 steps, measuring the camera's distance from its rest local position (0,
            // 0.8, 0).
            var offsets = new float[421];
            for (int k = 0; k < offsets.Length; k++)
            {
                Step();
                offsets[k] = Vector3.Distance(Frame.Camera.transform.localPosition, new Vector3(0, 0.8f, 0));
            }
            // The upper bound is 0.5 / √2, about 0.354; the lower bound of 0.1 shows a shake
            // happened.
            Assert.InRange(offsets.Max(), 0.1f, 0.5f / Mathf.Sqrt(2));
            // The peak over steps 390–419 must be under half the peak over steps 360–389, which
            // shows the fade.
            Assert.True(offsets.Skip(360).Take(30).Max() > 2 * offsets.Skip(390).Take(30).Max());
            Wait(0.5f);
            Assert.Equal(new Vector3(0, 0.8f, 0), Frame.Camera.transform.localPosition);
        }

        [Fact]
        public void LeavingARoomResetsTheMusicOnlyForThePlayer()
        {
            var size = new Vector3(4, 2, 4);
            // Each box spans z from −2 to 2 around the origin, so holding Z carries the player out
            // of all three.
            var rooms = new Component[] { Zone<CryRoom>(size, 0), Zone<Generator>(size, 0), Zone<Lobby>(size, 0) };
            var crate = Crate(Vector3.zero);
            Step();
            // Teleporting the crate out of the rooms must post nothing.
            crate.transform.position = new Vector3(0, 0, 10);
            Step();
            Assert.Empty(Posted);
            Hold(1f, KeyCode.Z);
            // Sorting by name gives CryRoom, Generator, Lobby, the same order as the array.
            Assert.Equal(rooms.Select(r => r.gameObject), AkSoundEngine.Posted.Where(i => i.EventName == "Reset_Music").Select(i => i.GameObject).OrderBy(g => g.name));
        }

        [Fact]
        public void BoardTiltsWithinFortyFiveDegreesAndResetsAndTheGoalTakesOnlyTheBall()
        {
            var board = GameScene.Object("Board");
            board.AddComponent<PuzzleController>();
            GameScene.Activate(board);
            // Holding both keys for a second drives both axes to the 45-degree limit.
            Hold(1f, KeyCode.Z, KeyCode.Q);
            Assert.True(Vector3.Distance(new Vector3(45, 0, 45), board.transform.eulerAngles) < 0.01f);
            // Going from 45 to 30 degrees in 0.2 s is a rate of 75 degrees per second.
            Hold(0.2f, KeyCode.S);
            Assert.Equal(30f, board.transform.eulerAngles.x, 1);
            Hold(0.1f, KeyCode.R);
            Assert.Equal(Quaternion.identity, board.transform.rotation);

            Zone<PuzzleObjectif>(Vector3.one, 10f);
            var ball = Crate(new Vector3(0, 1, 8));
            ball.AddComponent<PuzzlePlayer>();
            var crate = Crate(new Vector3(0, 1, 8));
            Step();
            // Both objects are moved into the goal at z = 10. The ball is expected destroyed, so
            // it compares as false, while the crate survives.
            ball.transform.position = crate.transform.position = new Vector3(0, 1, 10);
            Step();
            Assert.False(ball);
            Assert.True(crate);
        }
    }
}
