/*
 * Tests visual hooks that run on their own: a flickering light, glowing keys and a fade that react
 * to player movement, the outline custom pass, a full-screen post effect with per-screen random
 * delays, and small message and sound hooks. Add creates, equips and activates one component in a
 * single call. The tests then step the scene and read recorded state: light intensity, animator
 * bools, the custom pass's or effect's last command buffer, Posted sound names and the gizmo draw
 * counter.
 */
using System.Linq;
using Common;
using Common.Scripts;
using Example;
using Outline;
using Puzzles.Computer;
using Sandbox.Pelnorix.Scripts;
using Spaceship.Lights.Scripts;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Lights, keys, fades, outlines, screen effects and small animation hooks.</summary>
    public class EffectsTests : SceneTest
    {
        /// <summary>
        /// The object is activated before the caller sets any fields. Those fields are in place for
        /// the first Step, but not for work the component does when it is activated.
        /// </summary>
        private static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = GameScene.Object(name, parent);
            var c = go.AddComponent<T>();
            GameScene.Activate(go);
            return c;
        }

        [Fact]
        public void FlickerKeysAndFadeRunOnTheirOwn()
        {
            var flicker = Add<LightFlicker>("Lamp");
            flicker.minIntensity = 2f;
            flicker.maxIntensity = 3f;
            flicker.speed = 5f;
            flicker.GetComponent<Light>().intensity = 2.5f;
            var keys = GameScene.Object("Keys", null, new Vector3(0, 0.8f, 1.5f));
            keys.AddComponent<GlowingKeyController>();
            // Three child animators under Keys. The test reads each one's Shown bool to follow
            // GlowingKeyController.
            var animators = new[] { 0, 1, 2 }.Select(i => GameScene.Object("Key " + i, keys.transform).AddComponent<Animator>()).ToArray();
            var fade = Add<Image>("Fade", Frame.Canvas.transform).gameObject.AddComponent<Fade>();
            // The fade lasts 2 seconds.
            GameScene.Set(fade, "duration", 2f);
            GameScene.Activate(keys);

            // Samples the light once per step for 87 steps. The samples must stay between 2 and 3
            // and vary by more than 0.2, so the flicker neither freezes nor leaves its range.
            var intensities = Enumerable.Range(0, 87).Select(_ => { Step(); return flicker.GetComponent<Light>().intensity; }).ToArray();
            Assert.All(animators, a => Assert.True(a.GetBool("Shown")));
            Assert.All(intensities, i => Assert.InRange(i, 2f, 3f));
            Assert.True(intensities.Max() - intensities.Min() > 0.2f);
            // After those steps the fade is only partway done, with alpha between 0.25 and 0.3.
            Assert.InRange(fade.GetComponent<Image>().color.a, 0.25f, 0.3f);

            Hold(0.2f, KeyCode.S);
            Wait(0.1f);
            // Shortly after the player moves, only the first key is hidden; half a second later
            // all are hidden, so the keys hide one after another. By then the Fade component has
            // been destroyed.
            Assert.Equal(new[] { false, true, true }, animators.Select(a => a.GetBool("Shown")));
            Wait(0.5f);
            Assert.DoesNotContain(animators, a => a.GetBool("Shown"));
            Assert.False(fade);
        }

        [Fact]
        public void CustomPassDrawsEnabledVisibleOutlinesPerSubmesh()
        {
            // The pass records its draws in lastCommandBuffer, which the assertions read after
            // each Step.
            var pass = (OutlineCustomPass)Add<CustomPassVolume>("Pass").AddPassOfType<OutlineCustomPass>();
            Outline.Outline Outlined(string name, int submeshes)
            {
                var prop = GameScene.Prop(name, Vector3.zero, Vector3.one);
                // Each mesh gets the given submesh count so that per-submesh draws can be counted.
                prop.GetComponent<MeshFilter>().sharedMesh = new Mesh { subMeshCount = submeshes };
                var outline = prop.AddComponent<Outline.Outline>();
                outline.color = Color.red;
                GameScene.Activate(prop);
                return outline;
            }
            var two = Outlined("Two", 2);
            // Both an alpha of 0 and a disabled outline must produce no draws.
            Outlined("Hidden", 1).alpha = 0;
            Outlined("Off", 1).enabled = false;
            var skinned = Add<SkinnedMeshRenderer>("Skinned").gameObject.AddComponent<Outline.Outline>();
            var mesh = two.GetComponent<MeshFilter>().sharedMesh;
            Step();
            // The pass must not replace the prop's shared mesh.
            Assert.Same(mesh, two.GetComponent<MeshFilter>().sharedMesh);
            // Two submeshes give two draws, and the skinned renderer gets submesh 0, in this
            // order.
            Assert.Equal(new[] { ("Two", 0), ("Two", 1), ("Skinned", 0) }, pass.lastCommandBuffer.draws.Select(d => (d.renderer.name, d.submeshIndex)));
            Assert.Equal(Color.red, pass.lastCommandBuffer.draws[0].materialColor);
            two.enabled = false;
            Step();
            // Disabling Two leaves only the skinned draw.
            Assert.Single(pass.lastCommandBuffer.draws);
        }

        [Fact]
        public void ScreenEffectsDrawWhileEnabledWithTheirOwnMaterials()
        {
            var volume = Add<Volume>("Screen Volume");
            var effect = volume.profile.Add<ScreenPostProcess>();
            effect.noiseTexture.value = new Texture2D(8, 8);
            Step();
            // While enabled is off, the effect records no command buffer.
            Assert.Null(effect.lastCommandBuffer);
            effect.enabled.value = true;
            Step();
            var draw = effect.lastCommandBuffer.draws.Single();
            Assert.Equal(RecordedDraw.Kind.FullScreen, draw.kind);
            // The material reads the camera colour as _InputTexture and the assigned noise texture
            // as _NoiseTexture.
            Assert.Equal("CameraColor", draw.material.GetTexture("_InputTexture").name);
            Assert.Same(effect.noiseTexture.value, draw.material.GetTexture("_NoiseTexture"));

            var shared = new Material(Shader.Find("UI/Screen"));
            var screens = new[] { "A", "B" }.Select(n => GameScene.Object(n, Frame.Canvas.transform).AddComponent<Image>()).ToArray();
            foreach (var s in screens)
            {
                // Both images start with the same material, so the test can check that each one
                // gets its own copy.
                s.material = shared;
                s.gameObject.AddComponent<ScreenRandomDelay>();
            }
            Step();
            // Each delay is read from its image's own material. It must lie between 0 and 2, and
            // the two delays must differ.
            var delays = screens.Select(s => s.material.GetFloat("_BrightnessNoiseDelay")).ToArray();
            Assert.All(screens, s => Assert.NotSame(shared, s.material));
            Assert.All(delays, d => Assert.InRange(d, 0f, 2f));
            Assert.NotEqual(delays[0], delays[1]);
        }

        [Fact]
        public void HooksStopTheSmokePlayTheTrailerPostSoundsAndDrawTheGizmo()
        {
            var intro = Add<Intro>("Intro");
            intro.openSound.Name = "Intro_Open";
            intro.smokeParticleSystem = Add<ParticleSystem>("Smoke");
            // The child system checks that StopSmoke reaches child systems too, and stops them
            // with StopEmitting.
            var child = GameScene.Object("Sparks", intro.smokeParticleSystem.transform).AddComponent<ParticleSystem>();
            var trailer = Add<TrailerGeneratorAnimation>("Generator").gameObject.AddComponent<Animation>();
            var radio = GameScene.Prop("Radio", new Vector3(0, 0.8f, 1.5f), new Vector3(0.3f, 0.3f, 0.3f), "Selectable");
            radio.AddComponent<Selectable>();
            var player = radio.AddComponent<SoundPlayer>();
            // targetObject is the intro, so every posted sound, the radio's included, is posted on
            // the intro's object.
            player.targetObject = intro.gameObject;
            player.startEvent.Name = "Radio_Play";
            player.stopEvent.Name = "Radio_Stop";
            radio.GetComponent<Selectable>().selectableData.onLeftClick.AddListener(player.Play);
            radio.GetComponent<Selectable>().selectableData.onRightClick.AddListener(player.Stop);
            GameScene.Activate(radio);
            Step();

            Assert.True(child.isEmitting);
            intro.gameObject.SendMessage("StopSmoke");
            Assert.False(intro.smokeParticleSystem.isEmitting || child.isEmitting);
            Assert.Equal(ParticleSystemStopBehavior.StopEmitting, child.lastStopBehavior);
            intro.gameObject.SendMessage("PlayOpenSound");
            Assert.Equal(0, trailer.playCount);
            // The open-sound message alone does not play the trailer; Space plays it once.
            Click(KeyCode.Space);
            Assert.Equal(1, trailer.playCount);
            // A left click on the radio plays it and a right click stops it.
            Click();
            Click(KeyCode.Mouse1);
            Assert.Equal(new[] { "Intro_Open", "Radio_Play", "Radio_Stop" }, Posted);
            Assert.All(AkSoundEngine.Posted, i => Assert.Same(intro.gameObject, i.GameObject));
            Add<Data.Gizmo>("Spawn");
            Step();
            // One gizmo is drawn, in yellow.
            Host.DrawGizmos();
            Assert.Equal((1, Color.yellow), (Gizmos.drawCount, Gizmos.color));
        }
    }
}
