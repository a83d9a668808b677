/*
 * Tests sliding doors and the openers that drive them: a plain button, a card reader, a
 * puzzle-gated button and a trigger that sets an animator bool. Opener builds a frame holding the
 * door and one opener, links each to the other through GameScene.Set, activates the frame and
 * steps twice so the hover label is ready before the first click. Each test then drives input with
 * Click, Hold, Wait and Turn. It checks the door's state, its local height, the hover label and
 * colour, and the sound names in Posted.
 */
using System.Linq;
using Data;
using Example;
using Objects;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Doors and access.</summary>
    public class DoorTests : SceneTest
    {
        /// <summary>
        /// Set only by Opener. DoorY and every state check read it, so Opener must run first in
        /// each test.
        /// </summary>
        private Door _door;

        /// <summary>
        /// The extra fields are applied after the shared door settings, so they can set fields that
        /// only a subclass has, such as cardTarget. A negative distanceToClose is used by the test
        /// that keeps the door open.
        /// </summary>
        private T Opener<T>(float distanceToClose = 4f, params (string field, object value)[] fields) where T : DoorOpener
        {
            var frame = GameScene.Object("Door Frame", null, new Vector3(0, 0, 2.5f));
            _door = GameScene.Prop("Door", new Vector3(0, 1.5f, 0), new Vector3(2, 3, 0.2f), "Default", frame.transform).AddComponent<Door>();
            var opener = GameScene.Prop("Button", new Vector3(0, 0.8f, -1f), Vector3.one * 0.2f, "Selectable", frame.transform).AddComponent<T>();
            // The door and the opener reference each other, and both links are set before the
            // frame is activated.
            GameScene.Set(opener, "doors", new[] { _door });
            GameScene.Set(_door, "openers", new DoorOpener[] { opener });
            GameScene.Set(_door, "offset", new Vector3(0, 3f, 0));
            GameScene.Set(_door, "duration", 1f);
            GameScene.Set(_door, "distanceToClose", distanceToClose);
            foreach (var (field, value) in fields) GameScene.Set(opener, field, value);
            GameScene.Activate(frame);
            Step(2);
            return opener;
        }

        private static void Turn(float degrees)
        {
            // Moves the mouse ten units per degree, then steps twice so the new view is applied
            // before the next hover check.
            Host.MoveMouse(degrees * 10, 0);
            Step(2);
        }

        private float DoorY => _door.transform.localPosition.y;
        /// <summary>
        /// Reads null when the hovered label is disabled, so a hidden label never equals any
        /// expected text.
        /// </summary>
        private string Label => Frame.Hovered.labels[0].enabled ? Frame.Hovered.labels[0].text : null;
        private Color Hover => Frame.Hovered.labels[0].color;

        [Fact]
        public void ClickedButtonSlidesTheDoorAlongTheCurveAndWalkingAwayClosesIt()
        {
            Opener<DoorOpener>();
            Assert.Equal("Ouvrir", Label);
            Click();
            Assert.Equal(new[] { "Door_Open" }, Posted);
            Assert.Equal("Fermer", Label);
            Assert.Equal(Color.red, Hover);
            Step(14);
            // After 14 steps the door has covered 0.15625 of its 3-unit offset: 1.5 + 0.46875 =
            // 1.96875, compared to three decimals.
            Assert.Equal(1.5f + 3 * 0.15625f, DoorY, 3);
            // Clicking while the door slides does not send it back. A second later it is Opened at
            // 1.5 + 3 = 4.5.
            Click();
            Wait(1f);
            Assert.Equal(Door.State.Opened, _door.state);
            Assert.Equal(4.5f, DoorY);
            Assert.Equal(Color.green, Hover);

            // Walking backward for a second starts Closing. By then Door_Open has been posted
            // twice, once for each click.
            Hold(1f, KeyCode.S);
            Assert.Equal(Door.State.Closing, _door.state);
            Assert.Equal(2, Posted.Count(n => n == "Door_Open"));
            Wait(1f);
            Assert.Equal(Door.State.Closed, _door.state);
            Assert.Equal(1.5f, DoorY);
        }

        [Fact]
        public void DoorWithoutCloseDistanceStaysOpenUntilClickedShut()
        {
            // A distanceToClose of -1 turns off closing by distance, so only a click shuts the
            // door.
            var opener = Opener<DoorOpener>(-1f);
            Click();
            Wait(1.1f);
            Hold(2f, KeyCode.S);
            Assert.Equal(Door.State.Opened, _door.state);
            Hold(2f, KeyCode.Z);
            Assert.Equal("Fermer", Label);
            Click();
            Wait(1.1f);
            Assert.Equal(Door.State.Closed, _door.state);
            // Once the door is closed, the opener's own label is back to the opening text.
            Assert.Equal("Ouvrir", opener.selectableData.label);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CardReaderOpensOnlyWithTheCardTakenAndEncodedWhenItMustBe(bool mustBeEncoded)
        {
            // The card sits at x 1.5, to the side of the reader. A left click observes it and a
            // right click on the observed card takes it.
            var card = GameScene.Prop("Access Card", new Vector3(1.5f, 0.8f, 0), Vector3.one * 0.2f, "Selectable").AddComponent<AccessCard>();
            card.itemData.itemName = "AccessCard";
            card.selectableData.onLeftClick.AddListener(card.StartObserving);
            card.observableData.onRightClick.AddListener(card.Take);
            GameScene.Activate(card.gameObject);
            Opener<CardCheck>(4f, ("cardTarget", card.transform), ("cardMustBeEncoded", mustBeEncoded));
            Assert.Equal(("Bloqué", Color.red), (Label, Hover));
            Click();
            // Before the card is taken, a click posts only the invalid-card sound.
            Assert.Equal(new[] { "Carte_Magn_NonValide" }, Posted);

            // Turning 90 degrees faces the card, which is observed and then taken, and the view
            // turns back to the reader.
            Turn(90);
            Click();
            Wait(0.5f);
            Click(KeyCode.Mouse1);
            Wait(0.3f);
            Turn(-90);
            if (mustBeEncoded)
            {
                Assert.Equal(("Carte Non Encodée", Color.red), (Label, Hover));
                Click();
                Assert.Equal("Carte_Magn_NonValide", Posted[^1]);
                // Encoding the card through InventoryData and stepping twice lets the reader
                // switch its label to the opening state.
                Toolbox.Instance.Get<InventoryData>().SetAccessCardEncoded(true);
                Step(2);
            }
            Assert.Equal(Door.State.Closed, _door.state);
            Assert.Equal(("Ouvrir", Color.green), (Label, Hover));
            Click();
            // A valid card posts its sound and then Door_Open, in that order.
            Assert.Equal(new[] { "Carte_Magn_Valide", "Door_Open" }, Posted[^2..]);
        }

        [Fact]
        public void PuzzleButtonDoorIsBlockedUntilItsPuzzleCompletes()
        {
            Opener<PuzzleButtonDoor>(4f, ("puzzleType", Puzzle.Puzzle.Type.Wires));
            Assert.Equal(("Bloqué", Color.red), (Label, Hover));
            Click();
            // Completing a different puzzle leaves the door blocked; only the configured Wires
            // type unlocks it.
            Toolbox.Instance.Get<GameData>().CompletePuzzle(Puzzle.Puzzle.Type.Laser);
            Step();
            Assert.Equal(("Bloqué", Color.red), (Label, Hover));
            Assert.Equal(Door.State.Closed, _door.state);

            Toolbox.Instance.Get<GameData>().CompletePuzzle(Puzzle.Puzzle.Type.Wires);
            Step();
            Assert.Equal(("Ouvrir", Color.green), (Label, Hover));
            Click();
            // The blocked click posted the invalid sound; the unlocked click posts the valid sound
            // and then Door_Open.
            Assert.Equal(new[] { "Carte_Magn_NonValide", "Carte_Magn_Valide", "Door_Open" }, Posted);
        }

        [Fact]
        public void InterrupteurOpensItsDoorOnlyForTheAccessCard()
        {
            var animator = GameScene.Object("Hatch").AddComponent<Animator>();
            var trigger = GameScene.Prop("Interrupteur", new Vector3(5, 0, 0), Vector3.one, "Default");
            // Interrupteur reacts to this trigger collider at x 5. Both props get Rigidbodies so
            // that moving them into it raises trigger events.
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.AddComponent<Interrupteur>().animator = animator;
            var usb = GameScene.Prop("USB", Vector3.zero, Vector3.one * 0.2f);
            var card = GameScene.Prop("Access Card", Vector3.zero, Vector3.one * 0.2f);
            usb.AddComponent<Rigidbody>();
            card.AddComponent<Rigidbody>();
            GameScene.Activate(animator.gameObject, trigger, usb, card);
            Step();
            usb.transform.position = new Vector3(5, 0, 0);
            Step();
            // The USB entering the trigger leaves the animator bool false; only the Access Card
            // sets it.
            Assert.False(animator.GetBool("openthedoormothafucka"));
            card.transform.position = new Vector3(5, 0, 0);
            Step();
            Assert.True(animator.GetBool("openthedoormothafucka"));
        }
    }
}
