/*
 * Drives the end of the game on the shared scene. The constructor builds a credits canvas with a
 * fade image and a scrolling credits UI, a lamp the credits switch off, the end cinematic, and an
 * end button locked behind the laser puzzle that opens a door; it then steps one frame. The first
 * test follows one run from the button press through the player's walk, the fade, the scroll and
 * the loading of the menu. The second carries on from the menu into a new game. Every assertion
 * sits a little before or after the end of a timed phase.
 */
using Data;
using Example;
using Objects;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

namespace Tests
{
    /// <summary>The end cinematic and the credits.</summary>
    public class CreditsTests : SceneTest
    {
        private readonly Animator _animator;
        private readonly MotionBlur _blur;
        private readonly GameObject _canvas, _ui, _lamp;
        private readonly Image _image;
        private readonly CreditsUI _creditsUI;
        private readonly EndCinematic _end;

        public CreditsTests()
        {
            // Added disabled so the test can see the cinematic switch the animator on when the
            // walk ends.
            _animator = Frame.Player.AddComponent<Animator>();
            _animator.enabled = false;
            Frame.Player.AddComponent<CreditsAnimationHandler>();
            // Starts inactive so that turning it on can be seen once the credits begin.
            _blur = Frame.Camera.GetComponent<UnityEngine.Rendering.Volume>().profile.Add<MotionBlur>();
            _blur.active = false;
            _canvas = GameScene.Object("Credits Canvas");
            _image = GameScene.Object("Fade", _canvas.transform).AddComponent<Image>();
            _image.color = Color.clear;
            // Hidden so the test can check that it stays off during the fade and appears once the
            // fade ends.
            _ui = GameScene.Object("Credits UI", _canvas.transform);
            _ui.SetActive(false);
            _creditsUI = _ui.AddComponent<CreditsUI>();
            // Two seconds of movement at 100 units per second: after one second the names sit near
            // y 100, which the scroll assertion checks.
            _creditsUI.movingGroup = GameScene.Object("Names", _ui.transform).transform;
            _creditsUI.movementDuration = 2f;
            _creditsUI.movementSpeed = 100f;
            _lamp = GameScene.Object("Lamp");
            var credits = GameScene.Object("Credits").AddComponent<Credits>();
            credits.objectsToDisable = new[] { _lamp };
            credits.sceneSettings = Frame.Camera.GetComponent<UnityEngine.Rendering.Volume>();
            var player = Frame.PlayerController;
            player.creditsCanvas = _canvas.AddComponent<Canvas>();
            player.canvasUI = Frame.Canvas;
            player.credits = credits;
            player.floatingDust = Frame.Player.AddComponent<VisualEffect>();
            // A non-zero rate, so reading zero after the end button shows that the dust was turned
            // off.
            player.floatingDust.SetFloat("SpawnRate", 50f);
            _end = GameScene.Object("End").AddComponent<EndCinematic>();
            _end.targetPosRight = new Vector3(1, 0, 2);
            _end.targetRotRight = new Vector3(0, 90, 0);
            var frame = GameScene.Object("Door Frame", null, new Vector3(0, 0, 4));
            var door = GameScene.Object("Door", frame.transform).AddComponent<Door>();
            var button = GameScene.Prop("End Button", new Vector3(0, 0.8f, 1.5f), new Vector3(0.2f, 0.2f, 0.1f), "Selectable");
            var endDoor = button.AddComponent<EndButtonDoor>();
            // The button opens this door only once the laser puzzle is complete.
            endDoor.puzzleType = Puzzle.Puzzle.Type.Laser;
            GameScene.Set(endDoor, "doors", new[] { door });
            GameScene.Activate(_lamp, credits.gameObject, _end.gameObject, frame, button);
            // One frame so the components start before any test acts.
            Step();
        }

        [Fact]
        public void EndDoorMovesThePlayerThenTheCreditsScrollAndLoadTheMenu()
        {
            var gameData = Toolbox.Instance.Get<GameData>();
            var player = Frame.PlayerController;

            // The laser puzzle is still open, so the first click only posts the refusal sound and
            // leaves the state InGame.
            Click();
            Assert.Equal(new[] { "Carte_Magn_NonValide" }, Posted);
            Assert.Equal(GameData.State.InGame, gameData.state);
            gameData.CompletePuzzle(Puzzle.Puzzle.Type.Laser);
            Click();
            Assert.Equal(GameData.State.End, gameData.state);
            Assert.False(Frame.Canvas.activeSelf || Frame.Flashlight.activeSelf || Frame.Player.GetComponent<NavMeshAgent>().enabled);
            Assert.Equal(0f, player.floatingDust.GetFloat("SpawnRate"));
            // Halfway point: the target x is 1, so x near 0.5 after one second fits a move of
            // about two seconds, and the animator is still off.
            Wait(1f);
            Assert.InRange(Frame.Player.transform.position.x, 0.45f, 0.55f);
            Assert.False(_animator.enabled);
            Wait(1.05f);
            Assert.Equal(_end.targetPosRight, Frame.Player.transform.position);
            Assert.Equal(90f, Frame.Player.transform.eulerAngles.y, 3);
            Assert.True(_animator.enabled && _animator.WasTriggered("endRight"));
            Assert.Equal(new[] { "Carte_Magn_NonValide", "Carte_Magn_Valide", "Door_Open", "CreditsMusicStart" }, Posted);

            // Sent by name, the way an animation event would be: it turns off the lamp and shows
            // the canvas before the fade.
            Frame.Player.SendMessage("BeginCredits");
            Assert.False(_lamp.activeSelf);
            Assert.True(_canvas.activeSelf);
            // Alpha near 0.5 after half a second fits a one-second fade, and the credits UI is
            // still hidden.
            Wait(0.5f);
            Assert.InRange(_image.color.a, 0.45f, 0.55f);
            Assert.False(_ui.activeSelf);
            Wait(0.55f);
            Assert.True(_blur.active && _animator.WasTriggered("credits") && gameData.inCredits && _ui.activeSelf);
            // The camera keeps the height put on it for five frames, so the credits phase does not
            // move it.
            Frame.Camera.transform.localPosition = new Vector3(0, 1.2f, 0);
            Step(5);
            Assert.Equal(1.2f, Frame.Camera.transform.localPosition.y);

            Frame.Player.SendMessage("StartAnimation");
            Wait(1f);
            Assert.InRange(_creditsUI.movingGroup.localPosition.y, 99f, 103f);
            Wait(1.05f);
            // About two seconds after StartAnimation the fade image is almost clear again, and one
            // second later the menu scene is active.
            Assert.InRange(_image.color.a, 0f, 0.1f);
            Wait(1f);
            Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AfterTheCreditsTheMenuStartsAFreshGame()
        {
            MainMenu.MainMenuBehavior menu = null;
            GameScene.Frame game = null;
            GameScene.Room room = null;
            // Each scene load rebuilds the matching fixture, either the menu or a fresh frame and
            // room, into these locals for the later assertions.
            SceneManager.sceneLoaded += (scene, _) =>
            {
                if (scene.name == "MenuScene") menu = MainMenuTests.BuildMenu();
                else (game, room) = (GameScene.BuildFrame(), GameScene.BuildRoom());
            };
            Toolbox.Instance.Get<GameData>().CompletePuzzle(Puzzle.Puzzle.Type.Laser);
            Click();
            // The same waits as the first test, each a little past the end of its phase.
            Wait(2.1f);
            Frame.Player.SendMessage("BeginCredits");
            Wait(1.1f);
            Frame.Player.SendMessage("StartAnimation");
            Wait(3.1f);
            Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

            // Space and then the fade message take the menu through its fade-out, and 1.6 seconds
            // later the game scene is active.
            Click(KeyCode.Space);
            menu.SendMessage("StartFadeOut");
            Wait(1.6f);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            // Moving forward shows that the rebuilt player takes input again.
            Hold(0.2f, KeyCode.Z);
            Assert.InRange(game.Player.transform.position.z, 0.55f, 0.65f);
            Step();
            Click();
            Step(30);
            // The new room's dictaphone starts its recording from the first line.
            Assert.Equal("- Journal de bord de la famille Stone -", game.Subtitles.text);
            Assert.Equal("Eteindre", room.Dictaphone.selectableData.label);
        }
    }
}
