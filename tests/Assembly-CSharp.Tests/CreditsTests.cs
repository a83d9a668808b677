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
    /// <summary>Job 20: the end cinematic and the credits.</summary>
    public class CreditsTests : SceneTest
    {
        [Fact]
        public void EndDoorMovesThePlayerThenTheCreditsScrollAndLoadTheMenu()
        {
            var animator = Frame.Player.AddComponent<Animator>();
            animator.enabled = false;
            Frame.Player.AddComponent<CreditsAnimationHandler>();
            var blur = Frame.Camera.GetComponent<UnityEngine.Rendering.Volume>().profile.Add<MotionBlur>();
            blur.active = false;
            var canvas = GameScene.Object("Credits Canvas");
            var image = GameScene.Object("Fade", canvas.transform).AddComponent<Image>();
            image.color = Color.clear;
            var ui = GameScene.Object("Credits UI", canvas.transform);
            ui.SetActive(false);
            var creditsUI = ui.AddComponent<CreditsUI>();
            creditsUI.movingGroup = GameScene.Object("Names", ui.transform).transform;
            creditsUI.movementDuration = 2f;
            creditsUI.movementSpeed = 100f;
            var lamp = GameScene.Object("Lamp");
            var credits = GameScene.Object("Credits").AddComponent<Credits>();
            credits.objectsToDisable = new[] { lamp };
            credits.sceneSettings = Frame.Camera.GetComponent<UnityEngine.Rendering.Volume>();
            var player = Frame.PlayerController;
            player.creditsCanvas = canvas.AddComponent<Canvas>();
            player.canvasUI = Frame.Canvas;
            player.credits = credits;
            player.floatingDust = Frame.Player.AddComponent<VisualEffect>();
            player.floatingDust.SetFloat("SpawnRate", 50f);
            var end = GameScene.Object("End").AddComponent<EndCinematic>();
            end.targetPosRight = new Vector3(1, 0, 2);
            end.targetRotRight = new Vector3(0, 90, 0);
            var frame = GameScene.Object("Door Frame", null, new Vector3(0, 0, 4));
            var door = GameScene.Object("Door", frame.transform).AddComponent<Door>();
            var button = GameScene.Prop("End Button", new Vector3(0, 0.8f, 1.5f), new Vector3(0.2f, 0.2f, 0.1f), "Selectable");
            var endDoor = button.AddComponent<EndButtonDoor>();
            endDoor.puzzleType = Puzzle.Puzzle.Type.Laser;
            GameScene.Set(endDoor, "doors", new[] { door });
            GameScene.Activate(lamp, credits.gameObject, end.gameObject, frame, button);
            Step();
            var gameData = Toolbox.Instance.Get<GameData>();

            Click();
            Assert.Equal(new[] { "Carte_Magn_NonValide" }, Posted);
            Assert.Equal(GameData.State.InGame, gameData.state);
            gameData.CompletePuzzle(Puzzle.Puzzle.Type.Laser);
            Click();
            Assert.Equal(GameData.State.End, gameData.state);
            Assert.False(Frame.Canvas.activeSelf || Frame.Flashlight.activeSelf || Frame.Player.GetComponent<NavMeshAgent>().enabled);
            Assert.Equal(0f, player.floatingDust.GetFloat("SpawnRate"));
            Wait(1f);
            Assert.InRange(Frame.Player.transform.position.x, 0.45f, 0.55f);
            Assert.False(animator.enabled);
            Wait(1.05f);
            Assert.Equal(end.targetPosRight, Frame.Player.transform.position);
            Assert.Equal(90f, Frame.Player.transform.eulerAngles.y, 3);
            Assert.True(animator.enabled && animator.WasTriggered("endRight"));
            Assert.Equal(new[] { "Carte_Magn_NonValide", "Carte_Magn_Valide", "Door_Open", "CreditsMusicStart" }, Posted);

            Frame.Player.SendMessage("BeginCredits");
            Assert.False(lamp.activeSelf);
            Assert.True(canvas.activeSelf);
            Wait(0.5f);
            Assert.InRange(image.color.a, 0.45f, 0.55f);
            Assert.False(ui.activeSelf);
            Wait(0.55f);
            Assert.True(blur.active && animator.WasTriggered("credits") && gameData.inCredits && ui.activeSelf);
            Frame.Camera.transform.localPosition = new Vector3(0, 1.2f, 0);
            Step(5);
            Assert.Equal(1.2f, Frame.Camera.transform.localPosition.y);

            Frame.Player.SendMessage("StartAnimation");
            Wait(1f);
            Assert.InRange(creditsUI.movingGroup.localPosition.y, 99f, 103f);
            Wait(1.05f);
            Assert.InRange(image.color.a, 0f, 0.1f);
            Wait(1f);
            Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        }
    }
}
