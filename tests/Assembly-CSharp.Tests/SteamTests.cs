/*
 * Builds a panel holding an EnigmeVapeur with six Image sockets and a ButtonSteam worth 2, then
 * presses the button either by clicking it in the scene or by calling UseFunction directly. A
 * socket counts as lit by its alpha. The tests expect each press to light its value plus the
 * previous press's value, an exact fill of six to black the sockets out and stay solved, an
 * overshoot to clear them, and only one press to count per frame.
 */
using System.Linq;
using Example;
using Objects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The steam puzzle and its buttons.</summary>
    public class SteamTests : SceneTest
    {
        private readonly ButtonSteam _button;
        private readonly Image[] _sockets;

        public SteamTests()
        {
            var panel = GameScene.Object("Steam Panel");
            panel.AddComponent<RectTransform>();
            panel.AddComponent<Canvas>();
            var puzzle = panel.AddComponent<EnigmeVapeur>();
            // Six sockets are created in order and registered with the puzzle, so every lit count
            // below lies between 0 and 6.
            _sockets = Enumerable.Range(0, 6).Select(i => GameScene.Object("Socket " + i, panel.transform).AddComponent<Image>()).ToArray();
            puzzle.sockets.AddRange(_sockets.Select(s => s.gameObject));
            _button = GameScene.Prop("Steam Button", new Vector3(0, 0.8f, 1.5f), new Vector3(0.2f, 0.2f, 0.1f)).AddComponent<ButtonSteam>();
            _button.value = 2;
            GameScene.Activate(panel, _button.gameObject);
            Step();
        }

        /// <summary>
        /// Unlit sockets are expected to be fully transparent, so any nonzero alpha counts as lit.
        /// </summary>
        private int Lit => _sockets.Count(s => s.color.a != 0);

        private void Press()
        {
            // Skips aiming and clicking and calls the button's action itself, then steps one frame
            // so the puzzle reacts.
            _button.UseFunction(0);
            Step();
        }

        [Fact]
        public void ClickedButtonAddsItsValueAndTheLastOneUntilTheExactFillSolvesIt()
        {
            Assert.Equal(0, Lit);
            Step(30);
            Click();
            Assert.Equal(2, Lit);

            // The second press adds its value 2 plus the previous 2, so 2 + 4 = 6 fills all six
            // sockets exactly.
            Wait(1.5f);
            Click();
            Assert.Equal(6, Lit);
            Step();
            // An exact fill turns every socket black but keeps its alpha, so all six still count
            // as lit.
            Assert.All(_sockets, s => Assert.Equal(0f, s.color.r + s.color.g + s.color.b));

            Wait(1.5f);
            Click();
            Assert.Equal(6, Lit);
        }

        [Fact]
        public void OverfillClearsTheSocketsAndStartsOver()
        {
            _button.value = 3;
            // With value 3 the first press lights 3, and the second would add 3 + 3 to reach 9,
            // past six, so everything clears; the third press starts over at 3.
            Press();
            Press();
            Assert.Equal(0, Lit);
            Press();
            Assert.Equal(3, Lit);
        }

        [Fact]
        public void OnlyOnePressIsTakenAFrame()
        {
            // The direct call and the one inside Press both happen before Press's single Step, and
            // only one counts, leaving 2 lit rather than 6.
            _button.UseFunction(0);
            Press();
            Assert.Equal(2, Lit);
        }
    }
}
