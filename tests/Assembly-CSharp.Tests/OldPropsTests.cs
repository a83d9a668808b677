/*
 * Covers the older prop scripts: the box, computer, lever, electric box door, basic observable,
 * grabbable and item. Each prop creates Text labels named after the object, "<name> Text" for the
 * typed name and "<name> Text <action>" for each action. The tests read the text and alpha of
 * those labels to follow state while the player walks, looks and clicks, and they also check
 * animator parameters, posted sounds and inventory contents.
 */
using System.Linq;
using Data;
using Example;
using Objects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Old-style props, their typed labels and clickable actions, and the old observables.</summary>
    public class OldPropsTests : SceneTest
    {
        private static T Prop<T>(string name, Vector3 position, Transform parent = null) where T : Component
            => GameScene.Prop(name, position, new Vector3(0.4f, 0.4f, 0.4f), "Default", parent).AddComponent<T>();

        /// <summary>
        /// Single throws unless exactly one label has that name, so a missing or duplicated label
        /// fails the test here.
        /// </summary>
        private static Text Label(string name, string action = null)
            => Object.FindObjectsOfType<Text>().Single(t => t.name == name + " Text" + (action == null ? "" : " " + action));

        /// <summary>
        /// A negative vertical move of 10 pixels a degree tilts the view down, so a negative
        /// argument looks up. The 30 frames let the labels catch up.
        /// </summary>
        private static void LookDown(float degreesDown)
        {
            Host.MoveMouse(0, -10 * degreesDown);
            Step(30);
        }

        [Fact]
        public void BoitierLabelTypesInAndItsActionsOpenThenClose()
        {
            var boitier = Prop<Boitier>("Boitier", new Vector3(0, 0.8f, 4f));
            boitier.anim = boitier.gameObject.AddComponent<Animator>();
            GameScene.Activate(boitier.gameObject);
            // At 4 m, even after 30 frames, the name is empty and the Ouvrir action is invisible.
            Step(30);
            Assert.Equal("", Label("Boitier").text);
            Assert.Equal(0f, Label("Boitier", "Ouvrir").color.a);

            // Half a second of walking brings the player about 1.5 m closer. The name is complete
            // 10 frames later, and Ouvrir is fully shown after 10 more.
            Hold(0.5f, KeyCode.Z);
            Step(10);
            Assert.Equal("Boitier", Label("Boitier").text);
            Step(10);
            Assert.Equal(1f, Label("Boitier", "Ouvrir").color.a);
            Assert.Equal(0f, Label("Boitier", "Fermer").color.a);

            // Opening plays Top_Boitier with Direction 1, and the next click sets Direction to −1.
            // Fermer stays hidden until the opening ends, about a second after the click.
            Click();
            Assert.Equal(new[] { "Top_Boitier" }, boitier.anim.statesPlayed);
            Assert.Equal(1f, boitier.anim.GetFloat("Direction"));
            Step(30);
            Assert.Equal(0f, Label("Boitier", "Fermer").color.a);
            Wait(0.9f);
            Assert.Equal(0f, Label("Boitier", "Ouvrir").color.a);
            Assert.Equal(1f, Label("Boitier", "Fermer").color.a);
            Click();
            Assert.Equal(-1f, boitier.anim.GetFloat("Direction"));
        }

        [Fact]
        public void ComputerTurnsOnTypesItsTextAndTurnsOff()
        {
            var computer = Prop<Computer>("Computer", new Vector3(0, 0.8f, 2f));
            computer.lightPc = GameScene.Object("Light", computer.transform).AddComponent<Light>();
            computer.TextScreen = GameScene.Object("Screen Text", computer.transform).AddComponent<Text>();
            computer.Image = GameScene.Object("Screen Image", computer.transform).AddComponent<RawImage>();
            computer.my_Anim = computer.gameObject.AddComponent<Animator>();
            GameScene.Activate(computer.gameObject);
            Step(30);

            Click();
            Assert.Equal(new Color(0.06f, 0.2f, 0, 0.5f), computer.lightPc.color);
            Assert.True(computer.Image.enabled);
            Wait(1.5f);
            // A click at the starting pitch leaves Use false, while the same click after looking
            // up 2° sets it.
            Click();
            Assert.False(computer.my_Anim.GetBool("Use"));
            LookDown(-2f);
            Click();
            Assert.True(computer.my_Anim.GetBool("Use"));
            Wait(0.5f);
            // The screen text appears a few characters at a time: part of it after 0.5 s and all
            // of it after 1.5 s.
            Assert.Equal("Il n'", computer.TextScreen.text);
            Wait(1f);
            Assert.Equal("Il n'y a rien.", computer.TextScreen.text);

            LookDown(2f);
            Click();
            Assert.Equal(Color.white, computer.lightPc.color);
            Assert.False(computer.my_Anim.GetBool("Use"));
            Wait(1.5f);
            Assert.Equal("", computer.TextScreen.text);
            Assert.Equal(new[] { "Pc_TurnOn", "Pc_Text", "Pc_Text" }, Posted);
            // Only the "AnimEnded" message hides the screen image, and any other name leaves it
            // shown.
            computer.AlertObservers("Other");
            Assert.True(computer.Image.enabled);
            computer.AlertObservers("AnimEnded");
            Assert.False(computer.Image.enabled);
        }

        [Fact]
        public void LeverGoesDownThenUpAlongTheCurve()
        {
            var lever = Prop<Objects.Lever>("Lever", new Vector3(0, 0.8f, 2f));
            GameScene.Set(lever, "duration", 2f);
            GameScene.Set(lever, "offset", new Vector3(0, 0, 0.2f));
            GameScene.Activate(lever.gameObject);
            Step(30);

            Click();
            Step(29);
            // After the click's two frames and 29 more, the lever has moved 0.03125 of its 0.2
            // offset. It reaches 2.2 only after the full 2 s, and only then is Up shown.
            Assert.Equal(2.03125f, lever.transform.position.z, 3);
            Wait(1.2f);
            Assert.Equal(0f, Label("Lever", "Up").color.a);
            Wait(1f);
            Assert.Equal(2.2f, lever.transform.position.z, 5);
            Assert.Equal(1f, Label("Lever", "Up").color.a);
            Click();
            Wait(2.2f);
            Assert.Equal(2f, lever.transform.position.z, 5);
        }

        [Fact]
        public void ElectricBoxDoorSlidesOpenAndOffersToClose()
        {
            var box = GameScene.Object("Electric Box", null, new Vector3(0, 0.425f, 2f));
            var door = Prop<ElectricBox.Door>("Panel", new Vector3(0, 0.375f, -0.007f), box.transform);
            GameScene.Activate(box);
            Step(30);

            Click();
            Wait(1.2f);
            // The panel slides from a local y of 0.375 to about −0.25 and back, and each move
            // posts OpenPanel.
            Assert.Equal(-0.249f, door.transform.localPosition.y, 1);
            LookDown(17.3f);
            Assert.Equal(0f, Label("Panel", "Ouvrir").color.a);
            Assert.Equal(1f, Label("Panel", "Fermer").color.a);
            Click();
            Wait(1.2f);
            Assert.Equal(0.375f, door.transform.localPosition.y, 1);
            Assert.Equal(new[] { "OpenPanel", "OpenPanel" }, Posted);
        }

        [Theory]
        [InlineData("Cup", "Objet_Table")]
        [InlineData("Mug", "Mug")]
        public void ObservablePropComesToTheFocusPointAndGoesBack(string name, string sound)
        {
            var prop = Prop<BasicObservable>(name, new Vector3(0, 0.8f, 1.5f));
            GameScene.Activate(prop.gameObject);
            Step();
            // The right click comes before the left click that starts observing. The prop reaches
            // (0, 0.8, 0.35) within 0.6 s.
            Click(KeyCode.Mouse1);
            Click();
            Wait(0.6f);
            Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0.8f, 0.35f), prop.transform.position), 2);
            Hold(0.3f, KeyCode.Z);
            // Walking keys do not move the player while observing, so the player stays at the
            // origin.
            Assert.Equal(Vector3.zero, Frame.Player.transform.position);

            Click();
            Wait(0.6f);
            Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0.8f, 1.5f), prop.transform.position), 2);
            // The returning sound depends on the name: Cup expects Objet_Table and Mug expects
            // Mug.
            Assert.Equal(new[] { sound }, Posted);
            Assert.Null(Toolbox.Instance.Get<PlayerData>().ObjectInHand);
        }

        [Fact]
        public void GrabbableIsHeldInFrontWhileWalkingUntilReleased()
        {
            var crate = Prop<BasicGrabbable>("Crate", new Vector3(0, 0.8f, 1.5f));
            GameScene.Activate(crate.gameObject);
            Step();
            Click();
            Wait(0.6f);
            Hold(1f, KeyCode.Z);
            var cam = Frame.Camera.transform;
            Assert.Equal(3f, Frame.Player.transform.position.z, 1);
            // While the player walks, the crate follows the camera, 0.35 along the camera's
            // forward tilted down by 0.5.
            Assert.Equal(0f, Vector3.Distance(cam.position + (cam.forward + new Vector3(0, -0.5f, 0)) * 0.35f, crate.transform.position), 2);

            Click();
            var dropped = crate.transform.position;
            // After release the crate stays where it was dropped while the player keeps walking.
            Hold(0.5f, KeyCode.Z);
            Assert.Equal(dropped, crate.transform.position);
        }

        [Fact]
        public void RightClickTakesTheItemIntoTheInventory()
        {
            var item = Prop<BasicItem>("Battery", new Vector3(0, 0.8f, 1.5f));
            GameScene.Activate(item.gameObject);
            Step(30);
            Assert.Equal("Battery", Label("Battery").text);

            Click(KeyCode.Mouse1);
            Wait(0.3f);
            Assert.False(item);
            // The inventory key and the icon name come from the type name, BasicItem, not the
            // object name. The prop and its label canvas are gone.
            Assert.True(Toolbox.Instance.Get<InventoryData>().CheckItem("BasicItem"));
            var icon = Frame.InventoryPanel.transform.GetChild(0).GetComponent<Image>();
            Assert.Equal("BasicItem Item", icon.name);
            Assert.NotNull(icon.sprite);
            Assert.Null(GameObject.Find("Canvas Battery"));
        }

        [Fact]
        public void PropBehindAWallOrOutOfViewTypesNoName()
        {
            // The wall at z = 1 hides the prop at z = 2, and the prop at z = −1.5 is behind the
            // player. Neither name is typed.
            var hidden = Prop<Boitier>("Hidden", new Vector3(0, 0.8f, 2f));
            var behind = Prop<Boitier>("Behind", new Vector3(0, 0.8f, -1.5f));
            var wall = GameScene.Prop("Wall", new Vector3(0, 1f, 1f), new Vector3(2f, 2f, 0.1f));
            GameScene.Activate(hidden.gameObject, behind.gameObject, wall);
            Step(30);
            Assert.Equal("", Label("Hidden").text);
            Assert.Equal("", Label("Behind").text);
        }

        [Fact]
        public void ObservedItemIsTakenByARightClick()
        {
            var item = Prop<BasicItem>("Battery", new Vector3(0, 0.8f, 1.5f));
            GameScene.Activate(item.gameObject);
            Step();
            Click();
            Wait(0.6f);
            // Once the item is observed, a right click still takes it into the inventory.
            Click(KeyCode.Mouse1);
            Wait(0.3f);
            Assert.False(item);
            Assert.True(Toolbox.Instance.Get<InventoryData>().CheckItem("BasicItem"));
        }
    }
}
