/*
 * Tests the generator room: three levers that each swing a pylon toward a socket, and a wheel that
 * turns an arch under player control. The constructor builds each lever with its handle, pylon arm
 * and socket trigger with two spark objects. It then adds the wheel and EnigmeGenerateur with
 * their cameras and canvases, activates the room and steps twice. Use aims at a lever, pushes or
 * pulls it and waits for the swing, and Pose reads the rounded handle and pylon angles. Progress
 * shows in the GameData puzzle flag, spark and canvas visibility and the Posted sounds.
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
    /// <summary>The generator.</summary>
    public class GeneratorTests : SceneTest
    {
        private readonly LevierPylone[] _levers = new LevierPylone[3];
        private readonly GameObject[] _sparks = new GameObject[3];
        private readonly EnigmeGenerateur _generator;
        private readonly GameObject _leverCanvas, _wheelCanvas;

        public GeneratorTests()
        {
            var room = GameScene.Object("Generateur");
            var t = room.transform;
            for (int i = 0; i < 3; i++)
            {
                var lever = _levers[i] = GameScene.Prop("Lever", new Vector3(i - 1, 0.8f, 1.5f), new Vector3(0.2f, 0.4f, 0.2f), "Selectable", t).AddComponent<LevierPylone>();
                // Each lever takes its own starting position from this array.
                lever.currentPos = (LevierPylone.PosLevier)new[] { 1, 0, 2 }[i];
                lever.pivotLevier = GameScene.Object("Handle", lever.transform);
                lever.selectableData.onLeftClick.AddListener(lever.PushLever);
                lever.selectableData.onRightClick.AddListener(lever.PullLever);

                // The pylons stand 3 apart from x 10, away from the levers.
                var pylon = GameScene.Object("Pylon", t, new Vector3(10f + 3f * i, 0, 10f)).transform;
                lever.pivotPylone = GameScene.Object("Pivot", pylon);
                GameScene.Prop("Arm", new Vector3(0, 2f, 0), new Vector3(0.1f, 4f, 0.1f), "Default", lever.pivotPylone.transform).AddComponent<Rigidbody>();
                // PyloneFixe sits on this socket trigger near the tip of the arm.
                var socket = GameScene.Object("Socket", pylon, new Vector3(0.695f, 3.9f, 0));
                var trigger = socket.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = Vector3.one * 0.3f;
                var fixe = socket.AddComponent<PyloneFixe>();
                // _sparks keeps the first spark object of each socket so the tests can check it.
                fixe.ParticleElecGO = _sparks[i] = Off("Sparks", socket);
                fixe.ParticleElecGO2 = Off("Sparks2", socket);
            }
            _leverCanvas = GameScene.Object("Canvas Levier", _levers[0].transform);

            var volant = GameScene.Prop("Volant", new Vector3(-1.5f, 0.8f, 0), new Vector3(0.2f, 0.5f, 0.5f), "Selectable", t).AddComponent<VolantSalleMachine>();
            volant.selectableData.onLeftClick.AddListener(volant.TurnWheel);
            _wheelCanvas = GameScene.Object("Canvas Volant", volant.transform);

            var g = _generator = room.AddComponent<EnigmeGenerateur>();
            GameScene.Object("Canvas", t);
            g.pivotArche = GameScene.Object("Arche", t);
            g.pivotWheel = GameScene.Object("Wheel", volant.transform);
            g.mainCam = Frame.Camera;
            // The wheel camera starts disabled. Using the wheel swaps it with the main camera.
            g.wheelCam = GameScene.Object("Wheel Camera", t).AddComponent<Camera>();
            g.wheelCam.enabled = false;
            g.canvas = Frame.Canvas;
            g.player = GameScene.Object("Body", Frame.Player.transform);
            g.flecheQD = GameScene.Object("FlecheQD", t);
            // SoundGene starts inactive and is switched on once the puzzle is solved.
            g.SoundGene = Off("SoundGene", room);
            GameScene.Activate(room);
            Step(2);
        }

        private static GameObject Off(string name, GameObject parent)
        {
            var go = GameScene.Object(name, parent.transform);
            go.SetActive(false);
            return go;
        }

        private static bool Solved => Toolbox.Instance.Get<GameData>().GetPuzzle<GeneratorPuzzle>().completed;


        private void Use(int lever, bool push, float wait = 2.4f)
        {
            // Lever 0: atan2(-1, 1.4) is about -35.5 degrees, and lever 1 is straight ahead. The
            // default wait of 2.4 s covers one full swing.
            Look(Mathf.Atan2(lever - 1, 1.4f) * Mathf.Rad2Deg);
            Click(push ? KeyCode.Mouse0 : KeyCode.Mouse1);
            Wait(wait);
        }

        /// <summary>
        /// DeltaAngle maps the z Euler angle into -180 to 180, so 335 reads as -25.
        /// </summary>
        private static float Angle(GameObject pivot) => Mathf.DeltaAngle(0, pivot.transform.eulerAngles.z);

        private (float, float) Pose(int i) => (Mathf.Round(Angle(_levers[i].pivotLevier)), Mathf.Round(Angle(_levers[i].pivotPylone)));

        [Fact]
        public void ThreeStillPylonsInTheirSocketsCompleteTheGenerator()
        {
            // The pylon already seated at start posts PyloneConnect.
            Assert.Equal(new[] { "PyloneConnect" }, Posted);

            // Pulling lever 1 gives no sparks; pushing it seats its pylon and switches its sparks
            // on.
            Use(1, false);
            Assert.False(_sparks[1].activeSelf);
            Use(1, true);
            Assert.True(_sparks[1].activeSelf);
            Use(2, true);
            Use(2, true);
            Assert.False(Solved);

            // 2.15 s is enough for the sparks, but the puzzle is solved only after a further 0.2
            // s.
            Use(0, true, 2.15f);
            Assert.True(_sparks[0].activeSelf && !Solved);
            Wait(0.2f);
            Assert.True(Solved && _generator.SoundGene.activeSelf && Posted.Last() == "PylonesConnected");
            // Solving hides both hint canvases.
            Assert.False(_leverCanvas.activeSelf || _wheelCanvas.activeSelf);

            Use(0, false);
            // After solving, a pull still posts BigLever, but the lever stays Pushed at (-25,
            // -10).
            Assert.Equal((LevierPylone.PosLevier.Pushed, (-25f, -10f), "BigLever"), (_levers[0].currentPos, Pose(0), Posted.Last()));
            Look(-90f);
            Click();
            // Clicking the wheel after solving leaves the main camera in use.
            Assert.True(Frame.Camera.enabled && !_generator.wheelCam.enabled);
        }

        [Fact]
        public void LeverStepsOnePositionAtATimeAndRefusesAtTheEnds()
        {
            var lever = _levers[0];
            // Lever 2 shows the Pulled pose (25, 10); the Pushed pose is (-25, -10).
            Assert.Equal((25f, 10f), Pose(2));
            Use(0, true, 1.2f);
            // At half the swing, after 1.2 s, the state is already Pushed and the pylon is at 0.
            Assert.Equal((LevierPylone.PosLevier.Pushed, 0f), (lever.currentPos, Pose(0).Item2));
            Wait(1.2f);
            Assert.Equal((-25f, -10f), Pose(0));
            // At the pushed end the push label is empty and only pulling is offered; the pulled
            // end is the reverse.
            Assert.Equal(("", "Tirer"), (lever.selectableData.label, lever.selectableData.secondLabel));

            // A second push at the end leaves the pose unchanged.
            Use(0, true);
            Assert.Equal((-25f, -10f), Pose(0));
            Use(0, false);
            Assert.Equal(LevierPylone.PosLevier.Middle, lever.currentPos);
            Use(0, false);
            Use(0, false);
            Assert.Equal((LevierPylone.PosLevier.Pulled, (25f, 10f)), (lever.currentPos, Pose(0)));
            Assert.Equal(("Pousser", ""), (lever.selectableData.label, lever.selectableData.secondLabel));
            Assert.Equal(5, Posted.Count(p => p == "BigLever"));
        }

        [Fact]
        public void WheelTurnsTheArchWithinItsLimitsUntilEscape()
        {
            var g = _generator;
            // Counts six signs that the player has normal control. The count is 0 at the wheel and
            // 6 after Escape.
            int Control() => new[] { Frame.Camera.enabled, Frame.PlayerController.enabled, Frame.CameraController.enabled, g.player.activeSelf, Frame.Canvas.activeSelf, !g.wheelCam.enabled }.Count(b => b);
            Look(-90f);
            Click();
            Assert.Equal(0, Control());
            Assert.True(g.flecheQD.activeSelf);

            Host.Press(KeyCode.Q);
            Wait(1f);
            // After 1 s of Q the arch is at -20 and the wheel at -100, five times the arch angle.
            Assert.Equal((-20f, -100f), (Mathf.Round(Angle(g.pivotArche)), Mathf.Round(Angle(g.pivotWheel))));
            Wait(2f);
            Host.Release(KeyCode.Q);
            Step();
            // Holding Q longer stops the arch at -45. Release posts the stop sounds in this order.
            Assert.Equal(-45f, Angle(g.pivotArche), 1);
            Assert.Equal(new[] { "ArkMove", "Volant", "BlockArk", "ArkMoveStop", "VolantStop" }, Posted.Skip(1));
            Hold(5f, KeyCode.D);
            Step();
            // Holding D for 5 s stops the arch at +45 and posts a second BlockArk.
            Assert.Equal(45f, Angle(g.pivotArche), 1);
            Assert.Equal(2, Posted.Count(p => p == "BlockArk"));

            Click(KeyCode.Escape);
            Assert.Equal(6, Control());
            Assert.False(g.flecheQD.activeSelf);
            // After Escape the room's Canvas is shown again.
            Assert.True(g.transform.Find("Canvas").gameObject.activeSelf);
        }
    }
}
