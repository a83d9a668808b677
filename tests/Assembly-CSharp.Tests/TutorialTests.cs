/*
 * Builds a mug that can be observed, a USB item that can be taken and a box door, then a hidden
 * Tutorial on the canvas wired to them through private field names. The tests press keys, move the
 * mouse and click in the order the prompts ask. They check that each prompt appears fully opaque
 * after a short wait, that the mug and USB outlines blink only while their step is pending, and
 * that the tutorial object is destroyed at the end. A second test removes the USB first and checks
 * that its step is skipped.
 */
using Common;
using Example;
using Outline;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The tutorial's prompts and the blinking outlines.</summary>
    public class TutorialTests : SceneTest
    {
        private readonly Text _text;
        private readonly CanvasGroup _group;
        private readonly OutlineTutorial _mug;
        private readonly OutlineTutorial _usb;

        public TutorialTests()
        {
            var mug = GameScene.Prop("Mug", new Vector3(0, 0.8f, 1.5f), new Vector3(0.1f, 0.1f, 0.1f), "Selectable");
            _mug = mug.AddComponent<OutlineTutorial>();
            var observable = mug.AddComponent<Observable>();
            observable.selectableData.onLeftClick.AddListener(observable.StartObserving);
            observable.observableData.onLeftClick.AddListener(observable.StopObserving);
            var usb = GameScene.Prop("USB", new Vector3(1.1f, 0.8f, 1.1f), new Vector3(0.1f, 0.1f, 0.1f), "Selectable");
            _usb = usb.AddComponent<OutlineTutorial>();
            var item = usb.AddComponent<Item>();
            item.itemData.itemName = "USB";
            item.selectableData.onLeftClick.AddListener(item.StartObserving);
            item.observableData.onLeftClick.AddListener(item.Take);
            var box = GameScene.Prop("Box Door", new Vector3(-1.1f, 0.8f, 1.1f), new Vector3(0.3f, 0.3f, 0.1f), "Selectable");
            box.AddComponent<Selectable>();

            var tutorial = GameScene.Object("Tutorial", Frame.Canvas.transform);
            // Kept inactive until Activate, so the Tutorial starts only after its fields are set.
            tutorial.SetActive(false);
            _text = tutorial.AddComponent<Text>();
            _group = tutorial.AddComponent<CanvasGroup>();
            var script = tutorial.AddComponent<Tutorial>();
            GameScene.Set(script, "mug", mug);
            GameScene.Set(script, "usb", usb);
            GameScene.Set(script, "porteBoitier", box);
            GameScene.Activate(mug, usb, box, tutorial);
            Step();
        }

        /// <summary>
        /// Waits 1.1 s for the next prompt to fade in, then checks its text and that the
        /// CanvasGroup is fully opaque.
        /// </summary>
        private void Next(string prompt)
        {
            Wait(1.1f);
            Assert.Contains(prompt, _text.text);
            Assert.True(_group.alpha >= 1f);
        }

        /// <summary>
        /// The first Z press leaves the walking prompt in place, and the second, 5 s later, starts
        /// its fade, caught at mid alpha 0.25 s in, before the run prompt appears.
        /// </summary>
        private void ToUsbPrompt()
        {
            Assert.Contains("pour avancer", _text.text);
            Click(KeyCode.Z);
            Wait(5f);
            Click(KeyCode.Z);
            Wait(0.25f);
            Assert.InRange(_group.alpha, 0.3f, 0.7f);
            Assert.Contains("pour avancer", _text.text);
            Next("pour courir");
            Hold(0f, KeyCode.LeftShift, KeyCode.S);
            Next("faîtes <color=yellow>Clic Gauche");
            Assert.True(_mug.blinking);
            // The mug outline's alpha changes over ten frames, and its material's colour alpha
            // follows it.
            float alpha = _mug.alpha;
            Step(10);
            Assert.NotEqual(alpha, _mug.alpha);
            Assert.Equal(_mug.alpha, _mug.Material.color.a);
            Click();
            Assert.False(_mug.blinking);
            Next("objet observable");
            Click();
        }

        [Fact]
        public void PromptsFollowTheActionsTheyAskThenTheTutorialIsGone()
        {
            ToUsbPrompt();
            Next("Ramassez");
            Assert.True(_usb.blinking);
            // At 10° per 100 mouse units, 450 turns 45° right to the USB at x = 1.1, z = 1.1,
            // which the click then takes.
            Host.MoveMouse(450, 0);
            Step();
            Click();
            Assert.False(_usb.blinking);
            Next("Certains objets");
            Click();
            Next("Tab");
            Hold(0.2f, KeyCode.Tab);
            Next("boîtier");
            Click();
            // Turning -900 swings 90° left to the box door at x = -1.1; its prompt stays until the
            // door itself is clicked.
            Host.MoveMouse(-900, 0);
            Step();
            Assert.Contains("boîtier", _text.text);
            Click();
            Next("indices");
            // The last prompt ends about 9 s in: the Text still exists after 8.7 s and has been
            // destroyed by 9 s.
            Wait(8.7f);
            Assert.True(_text);
            Wait(0.3f);
            Assert.False(_text);
        }

        [Fact]
        public void GoneUsbSkipsItsPromptAndAnyClickPassesTheInventoryOne()
        {
            // With the USB destroyed, the mug step leads straight to the 'Certains objets' prompt,
            // which a right click also advances.
            Object.Destroy(_usb.gameObject);
            ToUsbPrompt();
            Next("Certains objets");
            Assert.False(_mug.blinking);
            Click(KeyCode.Mouse1);
            Next("Tab");
        }
    }
}
