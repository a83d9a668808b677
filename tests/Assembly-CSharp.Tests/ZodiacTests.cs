/*
 * Sets up a Machine with twelve cisterns on a circle of radius 1.2, 30° apart starting behind the
 * player, plus twelve grabbable pieces and twelve clues: the first a Screen, the second a
 * RevealLight, the rest plain Indice. It also adds a button above, a light switch below and an
 * alarm trigger at the origin. After the first Step the machine has built its slots and seated
 * piece 0 in slot 0. The tests move pieces between cisterns and slots with Aim, which turns
 * absolute yaw and pitch into relative mouse moves, and check the placement rules, the solve by
 * the button, the dust spawn rate and the clues.
 */
using System;
using System.Linq;
using Data;
using Example;
using PuzzleE;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

namespace Tests
{
    /// <summary>The zodiac machine, its pieces, button and clues around the player.</summary>
    public class ZodiacTests : SceneTest
    {
        private readonly Machine _m;
        private readonly Mesh[] _meshes;
        private readonly ButtonMachine _button;
        private readonly SwitchLight _switch;
        private readonly GameObject _alarm;
        private float _yaw, _pitch;

        public ZodiacTests()
        {
            // Seeds the random deal so forms and signs repeat between runs, which FormOf0 and the
            // swap test rely on.
            Host.Seed(6);
            // Five meshes, one per form; a form's enum value indexes this array, as the mesh check
            // in the first test shows.
            _meshes = Enumerable.Range(0, 5).Select(_ => new Mesh()).ToArray();
            var prefabs = GameScene.Object("Prefabs");
            var slotPrefabs = _meshes.Select(mesh =>
            {
                // Each of the five slot prefabs uses its form's mesh and places a piece when
                // clicked, even while a piece is being observed.
                var slot = Box("Slot Prefab", default, 0.16f, "Selectable", prefabs.transform, new Vector3(0, -0.17f, -0.8f));
                slot.GetComponent<MeshFilter>().sharedMesh = mesh;
                Clickable(slot, slot.AddComponent<SlotMachine>().PlacePiece);
                return slot.transform;
            }).ToArray();

            var machine = GameScene.Object("Machine", null, new Vector3(0, 0.8f, 0));
            GameScene.Object("Slots", machine.transform);
            _m = machine.AddComponent<Machine>();
            // The same five prefabs serve as machine slots, pieces and cistern slots, so all three
            // carry their form's mesh.
            _m.prefabsSlots = _m.prefabsPieces = _m.prefabsSlotsCistern = slotPrefabs;
            _m.soundEnd = GameScene.Object("Sound End", machine.transform);
            _m.soundEnd.SetActive(false);
            _m.floatingDust = machine.AddComponent<VisualEffect>();
            _m.pieces = new PieceMachine[12];
            _m.slotsCistern = new SlotCistern[12];
            _m.indices = new Indice[12];
            var roots = new[] { machine }.ToList();
            for (int i = 0; i < 12; i++)
            {
                // Cistern i lies 1.2 out along yaw 180 + 30i, the angle PieceYaw(i) aims at.
                var dir = Quaternion.Euler(0, 180 + 30 * i, 0) * Vector3.forward;
                var cistern = Box("Cistern", dir * 1.2f + new Vector3(-0.25f, 0.8f, 0), 0.2f, "Selectable", null, new Vector3(0.25f, -0.255f, 0));
                _m.slotsCistern[i] = cistern.AddComponent<SlotCistern>();
                Clickable(cistern, _m.slotsCistern[i].PlacePiece);
                var piece = Box("Piece", default, 0.22f, "Grabbable");
                GameScene.Object("Sign", piece.transform).AddComponent<SpriteRenderer>();
                var p = _m.pieces[i] = piece.AddComponent<PieceMachine>();
                // Pieces let the player keep moving while observed, and a click both picks a piece
                // up and observes it.
                p.observableData.allowPlayerMovement = true;
                p.selectableData.onLeftClick.AddListener(p.Pickup);
                p.selectableData.onLeftClick.AddListener(p.StartObserving);
                var clue = GameScene.Object("Clue");
                _m.indices[i] = i == 0 ? clue.AddComponent<PuzzleE.Screen>() : i == 1 ? clue.AddComponent<RevealLight>() : clue.AddComponent<Indice>();
                roots.AddRange(new[] { cistern, piece, clue });
            }
            // The screen clue's canvas gets five parts; part 3 holds the number Text and part 4
            // the sign Image read in the clue test.
            var canvas = GameScene.Object("Canvas", _m.indices[0].transform);
            for (int i = 0; i < 5; i++) GameScene.Object("Part", canvas.transform);
            canvas.transform.GetChild(3).gameObject.AddComponent<Text>();
            canvas.transform.GetChild(4).gameObject.AddComponent<Image>();
            var reveal = (RevealLight)_m.indices[1];
            // Two symbol renderers: the first shows the sign texture, and the second the number
            // and the light direction.
            for (int i = 0; i < 2; i++) GameScene.Object("Symbol", reveal.transform).AddComponent<MeshRenderer>();
            reveal.lightObject = Frame.Flashlight.transform;

            // The button is 0.707 above eye height and 0.707 ahead, so it lies 45° up, where
            // ClickAt(0, -45) aims; the switch is placed 45° down in the same way.
            var button = Box("Button", new Vector3(0, 1.507f, 0.707f), 0.2f, "Selectable");
            _button = button.AddComponent<ButtonMachine>();
            _button.machine = _m;
            _button.selectableData.onLeftClick.AddListener(_button.Utiliser);
            var lamp = Box("Switch", new Vector3(0, 0.093f, 0.707f), 0.2f, "Selectable");
            reveal.switchLight = _switch = lamp.AddComponent<SwitchLight>();
            _switch.lightObjects = new[] { GameScene.Object("Room Light", lamp.transform).AddComponent<Light>() };
            _switch.selectableData.onLeftClick.AddListener(_switch.Utiliser);
            var alert = Box("Alert", Vector3.zero, 1f, "Default");
            alert.GetComponent<BoxCollider>().isTrigger = true;
            var soundAlert = alert.AddComponent<GameEvent.SoundAlert>();
            soundAlert.machine = _m;
            // The alarm starts inactive, and the first test expects it to be active after setup.
            soundAlert.Sound = _alarm = GameScene.Object("Alarm", machine.transform);
            _alarm.SetActive(false);
            roots.AddRange(new[] { button, lamp, alert });
            GameScene.Activate(roots.ToArray());
            Step();
        }

        private static GameObject Box(string name, Vector3 at, float size, string layer, Transform parent = null, Vector3 center = default)
        {
            // Same as GameScene.Prop except that the collider's centre can be shifted.
            var go = GameScene.Prop(name, at, Vector3.one * size, layer, parent);
            go.GetComponent<BoxCollider>().center = center;
            return go;
        }

        private static void Clickable(GameObject go, UnityEngine.Events.UnityAction place)
        {
            var s = go.AddComponent<Selectable>();
            s.selectableData.enableWhenObserving = true;
            s.selectableData.onLeftClick.AddListener(place);
        }

        private void Aim(float yaw, float pitch = 0)
        {
            // Sends only the difference from the last aim at 10 mouse units per degree; the y
            // delta is inverted, so a negative pitch looks up. It then steps two frames.
            Host.MoveMouse((yaw - _yaw) * 10, (_pitch - pitch) * 10);
            _yaw = yaw;
            _pitch = pitch;
            Step(2);
        }

        private void ClickAt(float yaw, float pitch = 0)
        {
            Aim(yaw, pitch);
            Click();
            Wait(0.6f);
        }

        /// <summary>
        /// Machine slots are aimed 12° down, and SlotYaw sits 15° past the matching cistern's yaw.
        /// </summary>
        private const float Low = 12;
        private static float PieceYaw(int i) => 180 + 30 * i;
        private static float SlotYaw(int i) => 195 + 30 * i;

        private void Move(int piece, int slot)
        {
            ClickAt(PieceYaw(piece));
            ClickAt(SlotYaw(slot), Low);
        }

        private PlayerData Player => Toolbox.Instance.Get<PlayerData>();
        private bool Solved => Toolbox.Instance.Get<GameData>().GetPuzzle<Puzzle.ZodiacPuzzle>().completed;
        private float Dust => _m.floatingDust.GetFloat("SpawnRate");
        /// <summary>
        /// Returns indices 1 to 11 whose piece form equals piece 0's when same is true, or differs
        /// when it is false; the chained == compares that form match with same.
        /// </summary>
        private int[] FormOf0(bool same) => Enumerable.Range(1, 11).Where(j => _m.pieces[j].form == _m.pieces[0].form == same).ToArray();
        private static Selectable Sel(Component c) => c.GetComponent<Selectable>();

        [Fact]
        public void DealtPiecesPlacedInTheirSlotsCompleteThePuzzle()
        {
            // After setup there are twelve slots with distinct signs and at least one Star; each
            // sits under the first child, and the piece, the clue and the piece's sprite for index
            // i share slot i's sign, with clue i numbered i + 1.
            var slots = _m.slotsMachine;
            Assert.Equal(12, slots.Select(s => s.sign).Distinct().Count());
            Assert.Contains(Forms.Star, slots.Select(s => s.form));
            for (int i = 0; i < 12; i++)
            {
                Assert.Same(_m.transform.GetChild(0), slots[i].transform.parent);
                Assert.Equal(new[] { slots[i].sign, slots[i].sign, slots[i].sign }, new[] { _m.pieces[i].sign, _m.indices[i].sign, Enum.Parse<Signs>(_m.pieces[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name) });
                Assert.Equal(i + 1, _m.indices[i].number);
                Assert.All(new Component[] { slots[i], _m.pieces[i], _m.slotsCistern[i] }, c => Assert.Same(_meshes[(int)slots[i].form], c.GetComponent<MeshFilter>().sharedMesh));
            }
            // Piece 0 starts seated in slot 0 and counts as placed, so the count starts at 1.
            Assert.Same(_m.pieces[0], slots[0].associatedPiece);
            Assert.Same(slots[0].transform, _m.pieces[0].transform.parent);
            Assert.Null(_m.slotsCistern[0].associatedPiece);
            Assert.Equal(1, _m.nbPiecesPlaced);
            Assert.True(_alarm.activeSelf);

            for (int i = 1; i < 12; i++)
            {
                ClickAt(PieceYaw(i));
                Assert.Same(_m.pieces[i], Player.CurrentObservable);
                // While a piece is held, its own slot hovers green and the button red until all
                // twelve are placed.
                Assert.Equal(Color.green, Sel(slots[i]).selectableData.hoverColor);
                Assert.Equal(Color.red, _button.selectableData.hoverColor);
                ClickAt(SlotYaw(i), Low);
                // A seated piece sits 0.8 back along the slot's forward from the slot's parent and
                // 0.05 along its up.
                var seat = slots[i].transform.parent.position - slots[i].transform.forward * 0.8f + slots[i].transform.up * 0.05f;
                Assert.True(seat == _m.pieces[i].transform.position, $"piece {i} off its seat");
            }
            Assert.Equal(12, _m.nbPiecesPlaced);
            // Eleven moved pieces give eleven clank sounds; piece 0 was seated without one.
            Assert.Equal(11, Posted.Count(n => n == "ClankZodiac"));
            Assert.Equal(Color.green, _button.selectableData.hoverColor);
            var dust = Dust;
            Wait(1f);
            // With all twelve placed, the dust rate rises by about 10 a second, and the puzzle
            // still waits for the button.
            Assert.InRange(Dust - dust, 9.9f, 10.1f);
            Assert.False(Solved);

            ClickAt(0, -45);
            // The button solves it and starts the end sound, and a second later the rate is 20.
            Assert.True(Solved);
            Assert.True(_m.soundEnd.activeSelf);
            Wait(1f);
            Assert.Equal(20, Dust);
        }

        [Fact]
        public void PiecesGoOnlyIntoEmptySlotsOfTheirFormAndLeaveThemFree()
        {
            // Twins share piece 0's form and others do not; others[0] is first moved into its own
            // slot.
            int[] twins = FormOf0(true), others = FormOf0(false);
            Move(others[0], others[0]);
            var piece = _m.pieces[twins[0]];
            ClickAt(PieceYaw(twins[0]));
            Assert.Null(_m.slotsCistern[twins[0]].associatedPiece);
            Assert.Null(piece.slotCistern);
            // Each refused target leaves the held piece observed: an occupied slot, a slot of
            // another form, an occupied cistern and a cistern of another form.
            foreach (var (yaw, refused) in new[] { (SlotYaw(0), "occupied slot"), (SlotYaw(others[1]), "slot of another form"), (PieceYaw(twins[1]), "occupied cistern"), (PieceYaw(others[0]), "cistern of another form") })
            {
                ClickAt(yaw, Low);
                Assert.True(piece == Player.CurrentObservable, refused);
            }
            // Only the first move clanked.
            Assert.Equal(1, Posted.Count(n => n == "ClankZodiac"));
            Assert.Equal(Color.red, Sel(_m.slotsMachine[others[1]]).selectableData.hoverColor);
            Assert.Equal(new[] { _m.pieces[0], null, _m.pieces[twins[1]], null }, new[] { _m.slotsMachine[0].associatedPiece, _m.slotsMachine[others[1]].associatedPiece, _m.slotsCistern[twins[1]].associatedPiece, _m.slotsCistern[others[0]].associatedPiece });
            Assert.Equal(2, _m.nbPiecesPlaced);

            // Cistern 0 has been empty since piece 0 started in slot 0, so the drop is accepted
            // and the cistern's Selectable is disabled while occupied.
            ClickAt(PieceYaw(0), Low);
            Assert.Null(Player.CurrentObservable);
            Assert.Same(piece, _m.slotsCistern[0].associatedPiece);
            Assert.Same(_m.slotsCistern[0], piece.slotCistern);
            Assert.False(Sel(_m.slotsCistern[0]).enabled);

            // Clicking an occupied slot takes its piece back into observation, frees and
            // re-enables the slot and lowers the count.
            ClickAt(SlotYaw(0));
            Assert.Same(_m.pieces[0], Player.CurrentObservable);
            Assert.Null(_m.slotsMachine[0].associatedPiece);
            Assert.Null(_m.pieces[0].slotMachine);
            Assert.True(Sel(_m.slotsMachine[0]).enabled);
            Assert.Equal(1, _m.nbPiecesPlaced);
        }

        [Fact]
        public void OneWrongSignLeavesItUnsolvedWhileTheDustRisesTo400()
        {
            // Pressing the button before all pieces are placed does not solve the puzzle.
            ClickAt(0, -45);
            Assert.False(Solved);
            int a = FormOf0(true)[0], b = FormOf0(true)[1];
            // Every piece goes to its own slot except twins a and b, which swap; sharing a form
            // lets them seat, but their signs do not match.
            for (int i = 1; i < 12; i++) Move(i, i == a ? b : i == b ? a : i);
            Assert.Equal(12, _m.nbPiecesPlaced);
            ClickAt(0, -45);
            Assert.False(Solved);
            Assert.False(_m.soundEnd.activeSelf);
            // Forty seconds in half-second steps raises the rate to 400 with no solve.
            Host.Wait(40f, 0.5f);
            Assert.Equal(400, Dust);
        }

        [Fact]
        public void CluesShowTheirSignAndNumberRevealedOnlyByTheFlashlightInTheDark()
        {
            var screen = _m.indices[0].transform.GetChild(0);
            Assert.Equal("1", screen.GetChild(3).GetComponent<Text>().text);
            Assert.Equal(_m.indices[0].sign.ToString(), screen.GetChild(4).GetComponent<Image>().sprite.name);
            var reveal = _m.indices[1].transform;
            var materials = new[] { 0, 1 }.Select(i => reveal.GetChild(i).GetComponent<MeshRenderer>().material).ToArray();
            Assert.Equal(new[] { _m.indices[1].sign.ToString(), "2" }, materials.Select(m => m.GetTexture("_MainTex").name));
            Vector3 Dir() => materials[1].GetVector("_LightDir");

            // The flashlight is on but the room is lit, so the revealed symbol gets no light
            // direction.
            Click(KeyCode.F);
            Assert.Equal(Vector3.zero, Dir());
            Assert.Equal("Eteindre Lumière", _switch.selectableData.label);
            // Clicking the switch 45° down turns the room light off and flips its label.
            ClickAt(0, 45);
            Assert.False(_switch.lightOn);
            Assert.False(_switch.lightObjects[0].gameObject.activeSelf);
            Assert.Equal("Allumer Lumière", _switch.selectableData.label);
            Wait(1f);
            // In the dark the symbol's _LightDir follows the flashlight's forward, and turning the
            // flashlight off sets it back to zero.
            Assert.True((Dir() - Frame.Flashlight.transform.forward).magnitude < 0.01f);
            Click(KeyCode.F);
            Assert.Equal(Vector3.zero, Dir());
            ClickAt(0, 45);
            Assert.True(_switch.lightObjects[0].gameObject.activeSelf);
            Assert.Equal("Eteindre Lumière", _switch.selectableData.label);
        }
    }
}
