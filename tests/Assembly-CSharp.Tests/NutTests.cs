/*
 * Checks that the nut reacts to a click only when "Wrench" is in the InventoryData. With the
 * wrench, the nut spawns a clone of the wrench prefab, moves it to the nut and plays its animator.
 * Once the animator reaches Stop, the nut removes the smoke, the leak sound and the Gas event,
 * then destroys the clone and its own Nut component. The constructor wires UseNut to left click
 * and sets the prefab, smoke and sound fields by name.
 */
using Data;
using Example;
using Objects;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The nut and the wrench.</summary>
    public class NutTests : SceneTest
    {
        private readonly Nut _nut;
        private readonly GameObject _sound;
        private readonly GameObject _smoke;

        public NutTests()
        {
            var nut = GameScene.Prop("Nut", new Vector3(0, 0.8f, 1.5f), new Vector3(0.2f, 0.2f, 0.2f), "Selectable");
            _nut = nut.AddComponent<Nut>();
            _nut.selectableData.label = "Dévisser";
            _nut.selectableData.onLeftClick.AddListener(_nut.UseNut);
            _sound = GameScene.Object("Leak Sound", nut.transform);
            _smoke = GameScene.Object("Smoke", nut.transform);
            var prefab = GameScene.Object("Wrench", null, new Vector3(0, -50, 0));
            prefab.AddComponent<Wrench>();
            GameScene.Object("Model", prefab.transform).AddComponent<Animator>();
            GameScene.Set(_nut, "prefabsWrench", prefab);
            GameScene.Set(_nut, "smokeGroup", _smoke.transform);
            GameScene.Set(_nut, "sound", _sound);
            GameScene.Activate(nut, prefab);
            // Gas is posted on the sound object so the test can later check that no Gas event is
            // still playing.
            AkSoundEngine.PostEvent("Gas", _sound);
            Step();
        }

        [Fact]
        public void TakenWrenchUnscrewsTheNutAndStopsTheLeak()
        {
            Click();
            Assert.Null(GameObject.Find("Wrench(Clone)"));
            Assert.Equal("Dévisser", _nut.selectableData.label);

            Toolbox.Instance.Get<InventoryData>().AddItem(1, "Wrench");
            Click();
            Click();
            var wrench = GameObject.Find("Wrench(Clone)");
            // The count of two is the prefab's Animator plus the clone's, and the clone must have
            // lost its Wrench component.
            Assert.Equal(2, Object.FindObjectsOfType<Animator>().Length);
            Assert.Null(wrench.GetComponent<Wrench>());
            Assert.Equal("", _nut.selectableData.label);
            Wait(1f);
            Assert.True(Vector3.Distance(wrench.transform.position, _nut.transform.position) < 0.05f);
            var animator = wrench.GetComponentInChildren<Animator>();
            Assert.True(animator.GetBool("Play"));
            Assert.Equal(new[] { "Gas", "Wrench" }, Posted);

            Wait(1f);
            Assert.True(_smoke);
            // Forcing the Stop state ends the sequence: two frames later both the smoke and the
            // sound objects are destroyed.
            animator.SetCurrentState("Stop");
            Step(2);
            Assert.False(_smoke || _sound);
            Assert.Empty(AkSoundEngine.Playing.FindAll(i => i.EventName == "Gas"));
            Wait(1.1f);
            Assert.False(wrench);
            // The Nut component is removed but its GameObject stays in the scene.
            Assert.Null(_nut.GetComponent<Nut>());
            Assert.True(_nut.gameObject);
        }
    }
}
