/*
 * Drives the main menu with no game frame, building the menu hierarchy as the scene loads it and
 * running one frame before each test. The tests cover Space and Escape input, the fade timings of
 * the play group, the black panel and the loading group, the load of GameScene, and the animation
 * events sent by name with SendMessage. BuildMenu is static and fills every public field before
 * Activate.
 */
using Example;
using MainMenu;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main menu.</summary>
    public class MainMenuTests : SceneTest
    {
        private readonly MainMenuBehavior _menu;
        private readonly Animation _animation;

        /// <summary>
        /// Passing false skips GameScene.BuildFrame, so only the menu objects exist.
        /// </summary>
        public MainMenuTests() : base(false)
        {
            _menu = BuildMenu();
            _animation = _menu.GetComponent<Animation>();
            Step();
        }

        /// <summary>The menu scene, as it loads.</summary>
        internal static MainMenuBehavior BuildMenu()
        {
            var root = GameScene.Object("Main Menu");
            root.AddComponent<Animation>();
            var menu = root.AddComponent<MainMenuBehavior>();
            menu.fadeOutPanel = GameScene.Object("Panel", root.transform).AddComponent<Image>();
            menu.fadeOutOnPlayGroup = GameScene.Object("Play", root.transform).AddComponent<CanvasGroup>();
            menu.loadingGroup = GameScene.Object("Loading", root.transform).AddComponent<CanvasGroup>();
            // The loading group starts invisible, and the fade-out test watches it rise from 0.
            menu.loadingGroup.alpha = 0;
            menu.depthOfFieldVolume = root.AddComponent<Volume>();
            menu.valvoRaLogoSprite = GameScene.Object("ValvoRa", root.transform).AddComponent<SpriteRenderer>();
            menu.dranerelLogoSprite = GameScene.Object("Dranerel", root.transform).AddComponent<SpriteRenderer>();
            menu.doors = GameScene.Object("Doors", root.transform).AddComponent<Animation>();
            GameScene.Activate(root);
            return menu;
        }

        [Fact]
        public void SpacePlaysOnceAndFadesTheMenuOutAndEscapeQuits()
        {
            Click(KeyCode.Space);
            Assert.Equal(new[] { "MainMenu_Play" }, Posted);
            Assert.Equal(1, _animation.playCount);
            Assert.False(_menu.depthOfFieldVolume.enabled);
            Wait(0.9f);
            // Alpha lies between 0.01 and 0.1 after 0.9 s and is at most 0 after 1.1 s, which fits
            // a fade of about one second that may overshoot a little below zero.
            Assert.InRange(_menu.fadeOutOnPlayGroup.alpha, 0.01f, 0.1f);
            Wait(0.2f);
            Assert.InRange(_menu.fadeOutOnPlayGroup.alpha, -0.02f, 0f);

            // A second Space is ignored: there is no new post and playCount stays 1. Only Escape
            // sets QuitRequested.
            Click(KeyCode.Space);
            Assert.Single(Posted);
            Assert.Equal(1, _animation.playCount);
            Assert.False(Host.QuitRequested);
            Click(KeyCode.Escape);
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void StartFadeOutBlackensTheScreenShowsLoadingThenLoadsTheGame()
        {
            _menu.StartFadeOut();
            Wait(0.5f);
            // Using with { a = 1 } compares only the RGB values to black. Alpha is checked on its
            // own, about 0.5 at 0.5 s.
            Assert.Equal(Color.black, _menu.fadeOutPanel.color with { a = 1 });
            Assert.InRange(_menu.fadeOutPanel.color.a, 0.5f, 0.52f);
            Wait(0.55f);
            Assert.Equal(1f, _menu.fadeOutPanel.color.a, 1);
            Assert.InRange(_menu.loadingGroup.alpha, 0f, 0.2f);
            Wait(0.4f);
            // At 1.45 s the active scene is still unnamed. By 1.55 s GameScene is active and the
            // loading group is fully shown.
            Assert.Equal("", SceneManager.GetActiveScene().name);
            Wait(0.1f);
            Assert.True(_menu.loadingGroup.alpha >= 1f);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            // Unity's == null is true for the destroyed menu, which shows the scene load replaced
            // it.
            Assert.True(_menu == null);
        }

        [Fact]
        public void AnimationEventsFadeTheLogosOpenTheDoorsAndStartTheLights()
        {
            var lights = GameScene.Object("Lights");
            var animation = lights.AddComponent<Animation>();
            lights.AddComponent<LightsBehavior>().startDelay = 2f;
            GameScene.Activate(lights);

            _menu.gameObject.SendMessage("DranerelLogoFadeIn");
            Wait(0.5f);
            Assert.InRange(_menu.dranerelLogoSprite.color.a, 0.5f, 0.52f);
            _menu.gameObject.SendMessage("ValvoRaLogoFadeIn");
            Wait(1f);
            Assert.True(_menu.dranerelLogoSprite.color.a >= 1f && _menu.valvoRaLogoSprite.color.a >= 1f);
            _menu.gameObject.SendMessage("OpenDoors");
            Assert.Equal(new[] { "Woosh", "Woosh", "Door_Open" }, Posted);
            Assert.Equal(1, _menu.doors.playCount);

            Assert.False(animation.isPlaying);
            // The lights' 2 s startDelay is counted from activation: at 1.5 s the animation is
            // idle, and at 2.1 s it plays.
            Wait(0.6f);
            Assert.True(animation.isPlaying);
            lights.SendMessage("PlayFailingLightSound");
            Assert.Equal("FailingLight", AkSoundEngine.Posted[^1].EventName);
        }
    }
}
