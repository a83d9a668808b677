/*
 * Assembles a computer screen with a button prefab, a card reader Magnet, a takeable AccessCard,
 * and a door guarded by a CardCheck that demands an encoded card. The whole terminal is then
 * played by turning to fixed yaw angles and clicking. Screen output is read through Rows, which
 * strips rich-text tags and checks the box frame before any content is compared. The long test
 * runs from the welcome page through card insertion, verification, a symbol-entry page, an arrow
 * page and the encoding panel, then takes back the encoded card and opens the door; the short test
 * checks what the reader refuses.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using Example;
using Objects;
using Puzzles.Computer;
using Temporary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The computer terminal that encodes the access card, and the door needing it.</summary>
    public class TerminalTests : SceneTest
    {
        /// <summary>
        /// Absolute yaws in degrees passed to Look: three for the screen buttons, and two for the
        /// props; the reader at x = -1, z = 1 lies 45° left of straight ahead and the card check at
        /// x = 1, z = 1 lies 45° right.
        /// </summary>
        private const float Left = -18.435f, Mid = 0, Right = 18.435f, Reader = -45, DoorButton = 45;
        private readonly ComputerScreen _screen;
        private readonly Magnet _reader;
        private readonly CardCheck _check;
        private readonly Door _door;

        public TerminalTests()
        {
            var prefabs = GameScene.Object("Prefabs");
            var card = GameScene.Prop("Access Card", new Vector3(0, 0.8f, 1f), Vector3.one * 0.1f, "Selectable");
            var item = card.AddComponent<AccessCard>();
            item.itemData.itemName = "AccessCard";
            // Left click starts observing the card and right click while observing takes it, the
            // two steps TakeCard performs.
            item.selectableData.onLeftClick.AddListener(item.StartObserving);
            item.observableData.onRightClick.AddListener(item.Take);
            var cardPrefab = GameScene.Object("Card", prefabs.transform);
            cardPrefab.AddComponent<AccessCard>();

            var buttonPrefab = GameScene.Prop("Button", default, new Vector3(0.3f, 0.5f, 0.1f), "Default", prefabs.transform);
            var button = buttonPrefab.AddComponent<ComputerButton>();
            // Each screen button gets two Text labels, movingText and staticText, both built by
            // Label.
            button.movingText = Label(buttonPrefab.transform);
            button.staticText = Label(buttonPrefab.transform);

            var computer = GameScene.Object("Computer", null, new Vector3(0, 0.8f, 1.5f));
            _screen = computer.AddComponent<ComputerScreen>();
            _screen.buttonPrefab = buttonPrefab;
            _screen.buttonParent = GameScene.Object("Buttons", computer.transform).transform;
            _screen.text = Label(Frame.Canvas.transform);
            var reader = GameScene.Prop("Reader", new Vector3(-1, 0.8f, 1), Vector3.one * 0.2f);
            _reader = _screen.cardReader = reader.AddComponent<Magnet>();
            _reader.teleportPosition = GameScene.Object("Slot", reader.transform).transform;
            _reader.accessCardPrefab = cardPrefab;
            _screen.cardReaderCone = GameScene.Object("Cone", reader.transform);

            var doorFrame = GameScene.Object("Door Frame", null, new Vector3(3, 0, 6));
            _door = GameScene.Prop("Door", new Vector3(0, 1.5f, 0), new Vector3(2, 3, 0.2f), "Default", doorFrame.transform).AddComponent<Door>();
            var check = GameScene.Prop("Card Check", new Vector3(1, 0.8f, 1), Vector3.one * 0.2f, "Selectable");
            _check = check.AddComponent<CardCheck>();
            GameScene.Set(_check, "doors", new[] { _door });
            GameScene.Set(_check, "cardTarget", card.transform);
            // Set reaches private fields by name; requiring an encoded card is why the check's
            // label moves from Bloqué to Carte Non Encodée to Ouvrir over the long test.
            GameScene.Set(_check, "cardMustBeEncoded", true);
            GameScene.Set(_door, "openers", new DoorOpener[] { _check });
            GameScene.Set(_door, "offset", new Vector3(0, 3, 0));
            GameScene.Set(_door, "duration", 1f);
            GameScene.Set(_door, "distanceToClose", -1f);
            GameScene.Activate(card, computer, reader, doorFrame, check);
            Step();
        }

        private static Text Label(Transform parent)
        {
            var go = GameScene.Object("Text", parent);
            // Text needs a RectTransform, and one is added only when the new object does not
            // already have it.
            if (!go.GetComponent<RectTransform>()) go.AddComponent<RectTransform>();
            return go.AddComponent<Text>();
        }

        /// <summary>
        /// Turns to an absolute yaw and clicks, then optionally waits so a timed screen change
        /// finishes before the next assertion.
        /// </summary>
        private void ClickAt(float yaw, float wait = 0)
        {
            Look(yaw);
            Click();
            if (wait > 0) Wait(wait);
        }

        /// <summary>
        /// The card lies straight ahead: the click starts observing it, the right click takes it
        /// into the inventory, and the waits let each step finish.
        /// </summary>
        private void TakeCard()
        {
            ClickAt(Mid, 0.6f);
            Click(KeyCode.Mouse1);
            Wait(0.5f);
        }

        private string[] Rows
        {
            get
            {
                // Tags such as colour markers are stripped so each row is plain text; splitting on
                // newlines must give 22 pieces, rows 0 and 20 are the top and bottom borders
                // (corner, 38 ═, corner) and rows 1 to 19 are exactly 40 characters framed by ║.
                var rows = Regex.Replace(_screen.text.text, "<[^>]*>", "").Split('\n');
                Assert.Equal(22, rows.Length);
                Assert.Equal("╔" + new string('═', 38) + "╗", rows[0]);
                Assert.Equal("╚" + new string('═', 38) + "╝", rows[20]);
                Assert.All(rows.Skip(1).Take(19), r => Assert.Matches("^║.{38}║$", r));
                return rows;
            }
        }

        /// <summary>
        /// Builds ends[0], then width - 2 fill characters, then ends[1]; for example Line(32, "╔╗",
        /// '═') is ╔, 30 ═ and ╗.
        /// </summary>
        private static string Line(int width, string ends, char fill = ' ') => ends[0] + new string(fill, width - 2) + ends[1];

        /// <summary>
        /// Encoding is read from the InventoryData in the Toolbox, not from any card object.
        /// </summary>
        private bool Encoded => Toolbox.Instance.Get<InventoryData>().IsAccessCardEncoded();

        [Fact]
        public void InsertedCardGoesThroughEveryPageAndComesBackEncodedToOpenTheDoor()
        {
            Wait(5f);
            var rows = Rows;
            Assert.Equal("Bienvenue sur l'ordinateur", rows[3].Substring(4, 26));
            Assert.Equal(Line(32, "╔╗", '═'), rows[9].Substring(4, 32));
            Assert.Equal(Line(32, "╚╝", '═'), rows[16].Substring(4, 32));
            Assert.Contains("╲║╱", rows[13] + rows[14]);
            Assert.Equal("Bloqué", _check.selectableData.label);

            TakeCard();
            Assert.Equal("Carte Non Encodée", _check.selectableData.label);
            ClickAt(DoorButton);
            Assert.Equal("Carte_Magn_NonValide", Posted.Last());
            // Clicking the reader while carrying the card inserts it: the grabbed object is
            // parented to the slot, and the screen shows verification with a 25-cell progress bar.
            ClickAt(Reader, 6.5f);
            Assert.Same(_reader.teleportPosition, _reader.GrabbedObject.transform.parent);
            rows = Rows;
            Assert.Equal("Vérification de la carte...", rows[6].Substring(4, 27));
            Assert.Equal(new string('▒', 25), rows[13].Substring(7, 25));
            Assert.Equal(Line(32, "║║"), rows[10].Substring(4, 32));

            Wait(8f);
            rows = Rows;
            Assert.Equal("Accès autorisé !", rows[3].Substring(4, 16));
            Assert.Equal("│          OK          │", rows[12].Substring(8, 24));
            ClickAt(Mid, 6f);
            Assert.Contains("EnigmeComputerOk", Posted);
            // The symbol-entry page has three buttons: Left enters a dot, Mid a dash and Right
            // clears.
            Assert.Equal(3, _screen.buttonParent.childCount);
            Assert.Equal("Merci d'entrer votre", Rows[3].Substring(4, 20));

            // Fourteen presses post only 13 point events, so entry stops at 13 symbols, and half a
            // second later the full line is marked in red.
            for (int i = 0; i < 14; i++) ClickAt(Left);
            Assert.Equal(13, Posted.Count(n => n == "EnigmeComputerPoint"));
            Assert.Equal("•││•│ │•││•││•││•", Rows[11].Substring(8, 17));
            Wait(0.5f);
            Assert.Contains("<color=#FF0000>", _screen.text.text);
            ClickAt(Right);
            Assert.Equal("EnigmeComputerX", Posted.Last());
            Assert.DoesNotContain("•", Rows[11]);
            // The 13-symbol code is entered with Left for each dot and Mid for each dash, and
            // validation is posted on the last symbol.
            foreach (var symbol in "•--•••-••••••") ClickAt(symbol == '•' ? Left : Mid);
            Assert.Equal("EnigmeComputerValider", Posted.Last());
            Wait(10f);

            Assert.Equal("Merci de résoudre ce dernier", Rows[3].Substring(4, 28));
            // On the arrow page six presses post four arrow events, and the last press validates.
            foreach (var yaw in new[] { Left, Left, Right, Mid, Right, Left }) ClickAt(yaw);
            Assert.Equal(4, Posted.Count(n => n == "EnigmeComputerFleche"));
            Assert.Equal("EnigmeComputerValider", Posted.Last());
            Assert.Equal("╲_      ╱       ╱", Rows[8].Substring(11, 17));
            Wait(5f);

            rows = Rows;
            Assert.Equal("║     │ Panneau de contrôle │     ║", rows[5].Substring(2, 35));
            Assert.Equal(Line(35, "╔╗", '═'), rows[10].Substring(2, 35));
            Assert.Equal(Line(35, "╚╝", '═'), rows[17].Substring(2, 35));
            Assert.Equal("Encodage : Prêt", rows[12].Substring(4, 15));
            Assert.Equal(1, _screen.buttonParent.childCount);
            Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Error"));
            // Mid starts the encoding; the reader still holds the card, so clicking the reader
            // changes nothing while encoding runs.
            ClickAt(Mid, 1f);
            Assert.Equal("EnigmeComputerLoading", Posted.Last());
            Assert.Equal("En cours...", Rows[12].Substring(15, 11));
            ClickAt(Reader);
            Assert.False(Encoded);
            // Take-back is still locked at 20.5 s and allowed within the next second, when the
            // finish event and the prompt appear.
            Wait(20.5f);
            Assert.False(_reader.allowTakeBack);
            Wait(1f);
            Assert.True(_reader.allowTakeBack);
            Assert.Equal("EnigmeComputerFinish", Posted.Last());
            Assert.Equal("Vous pouvez récupérer", Rows[14].Substring(5, 21));

            var copy = _reader.GrabbedObject.gameObject;
            // Taking the card back destroys both the held copy and the reader; Unity's overloaded
            // bool makes each destroyed object false.
            ClickAt(Reader);
            Assert.True(Encoded);
            Assert.False(copy);
            Assert.False(_reader);
            Assert.Equal("EnigmeComputerOff", Posted.Last());
            // Once the card is taken, the screen, the reader cone and the screen text are all
            // switched off.
            Assert.False(_screen.gameObject.activeSelf || _screen.cardReaderCone.activeSelf || _screen.text.gameObject.activeSelf);
            Assert.Equal("Ouvrir", _check.selectableData.label);
            ClickAt(DoorButton);
            // The valid-card event is second to last because the door's own event follows it as it
            // starts opening.
            Assert.Equal("Carte_Magn_Valide", Posted[^2]);
            Assert.Equal(Door.State.Opening, _door.state);
        }

        [Fact]
        public void ReaderIgnoresClicksWithoutTheCardAndKeepsItUntilTheEncodingEnds()
        {
            // Without the card in the inventory, clicking the reader grabs nothing.
            ClickAt(Reader, 1f);
            Assert.Null(_reader.GrabbedObject);
            Wait(4f);
            Assert.Equal("Bienvenue sur l'ordinateur", Rows[3].Substring(4, 26));

            TakeCard();
            ClickAt(Reader, 3f);
            var held = _reader.GrabbedObject;
            // The object the reader holds has no AccessCard component.
            Assert.Null(held.GetComponent<AccessCard>());
            // A second click before encoding keeps the same held object and leaves the card
            // unencoded.
            ClickAt(Reader, 1f);
            Assert.Same(held, _reader.GrabbedObject);
            Assert.False(Encoded);
            Assert.Equal("Une Carte d'Accès", Rows[3].Substring(4, 17));
        }
    }
}
