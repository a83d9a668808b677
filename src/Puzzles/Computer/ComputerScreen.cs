/*
 * Drives an in-world computer puzzle drawn as a 40×21 grid of colored characters in a UI Text. A
 * chain of nested State objects runs in order: card prompt, card scan, access granted, dot/dash
 * code entry, link matching and encoding progress. Each state draws into the shared ScreenText
 * every frame and may spawn ComputerButton instances whose callbacks change that state or call
 * SwitchState. Grabbing the card reader starts the scan. Releasing it sends the player back to the
 * card prompt, or shuts the screen off once the final state is reached. Every switch clears the
 * buttons, runs the new state's Enter and plays a row-by-row fill transition, during which the
 * state is neither drawn nor updated.
 */
using System;
using System.Linq;
using Temporary;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Puzzles.Computer
{
    public class ComputerScreen : MonoBehaviour
    {
        /// <summary>
        /// Grid size in characters; the border, the transition rows and the hard-coded draw
        /// positions in the states assume these values.
        /// </summary>
        private const int Width = 40;
        private const int Height = 21;

        public GameObject buttonPrefab;
        public Transform buttonParent;
        public Magnet cardReader;
        public GameObject cardReaderCone;
        public Text text;
        /// <summary>
        /// Rebuilt from scratch on every non-transition frame and serialized into text.text.
        /// </summary>
        private ScreenText _screenText;
        /// <summary>
        /// Replaced only through SwitchState, except for the first assignment in Start.
        /// </summary>
        private State _state;


        // Custom UI buttons
        private System.Collections.Generic.List<ComputerButton> _buttons;


        /// <summary>
        /// While true, Update plays the fill animation instead of drawing the state;
        /// _transitionState climbs from 0 to 2.2 at 1.5 per second, so each switch takes about 1.5
        /// s.
        /// </summary>
        private bool _transition;
        private float _transitionState;

        /// <summary>
        /// This nested class hides UnityEngine.Resources inside ComputerScreen, which is why the
        /// engine loader is written out in full below.
        /// </summary>
        private static class Resources
        {
            public static string OkText;
            public static string BoxText;
            public static string BigBoxText;
            public static string ArrowText;
            public static string ControlPanelText;

            /// <summary>
            /// Fills the static text-art fields read by several Draw methods, so it must run before
            /// the first UpdateText.
            /// </summary>
            public static void Load()
            {
                OkText = UnityEngine.Resources.Load<TextAsset>("Text/Ok").text;
                BoxText = UnityEngine.Resources.Load<TextAsset>("Text/Box").text;
                BigBoxText = UnityEngine.Resources.Load<TextAsset>("Text/BigBox").text;
                ArrowText = UnityEngine.Resources.Load<TextAsset>("Text/Arrow").text;
                ControlPanelText = UnityEngine.Resources.Load<TextAsset>("Text/ControlPanel").text;
            }
        }

        private void Start()
        {
            Resources.Load();

            _screenText = new ScreenText(Width, Height);
            _buttons = new System.Collections.Generic.List<ComputerButton>();

            // Grabbing only matters while the card prompt is shown; in every other state the grab
            // is ignored.
            cardReader.OnGrab += _ =>
            {
                if (_state is InsertCardState) SwitchState(new ScanningCardState());
            };
            // Outside the final state, releasing the card restarts at the card prompt, and the new
            // state objects discard all puzzle progress.
            cardReader.OnReleaseGrabbed += _ =>
            {
                if (_state is FinalButtonState)
                {
                    gameObject.SetActive(false);
                    cardReaderCone.SetActive(false);
                    text.gameObject.SetActive(false);
                    AkSoundEngine.PostEvent("EnigmeComputerOff", gameObject);
                }
                else
                    SwitchState(new InsertCardState());
            };
            // Keeps the card in the reader until FinalButtonState finishes encoding and sets this
            // back to true.
            cardReader.allowTakeBack = false;
            // Assigned directly rather than through SwitchState, so the first screen appears
            // without the fill transition.
            _state = new InsertCardState();
            _state.Enter(this);

            UpdateText();

            SpawnButton(0, "TEST", () => false);
            ClearButtons();
        }

        /// <summary>
        /// Paints over whatever the grid last held. Rows 1 to 19 fill with '▒' from the top down,
        /// each row shaded from gray toward black by depth. Once _transitionState passes 1, the
        /// filled rows blend toward a dark blue-gray. For example, 0.5 gives min(20, 10) = 10, so
        /// rows 1–9 are filled; at 1.6 all 19 rows are filled and blended 60% toward the end color.
        /// </summary>
        private void UpdateTransition()
        {
            for (var i = 1; i < Math.Min(20, (int)(_transitionState * 20)); i++)
            {
                var color = Color.Lerp(Color.gray, Color.black, i / 20.0f);
                if (_transitionState >= 1)
                {
                    var endColor = new Color(r: 38 / 255.0f, g: 57 / 255.0f, b: 69 / 255.0f);
                    color = Color.Lerp(color, endColor, _transitionState - 1);
                }

                // Width - 2 keeps column 0 and column 39 free so the side borders stay visible.
                _screenText.FillRectangle(new RectInt(1, i, Width - 2, 1), '▒', color);
            }

            // The animation ends without writing text.text; the next Update runs UpdateText, which
            // clears the fill. The assignment below is the only thing that shows the fill, because
            // UpdateText is skipped during the transition.
            if (_transitionState >= 2.2f) _transition = false;
            else
            {
                _transitionState += 1.5f * Time.deltaTime;

                // ! Do not remove
                text.text = _screenText.ToString();
            }
        }

        private void UpdateText()
        {
            // !!! DO NOT REMOVE BECAUSE THIS BREAKS THE LAYOUT
            _screenText.Clear();

            // The border goes down before the state's Draw, so a state can overwrite border cells.
            _screenText.DrawRectangle(new RectInt(0, 0, Width, Height));
            _state.Draw(this, _screenText);
            text.text = _screenText.ToString();
        }

        /// <summary>
        /// StateTime only advances outside transitions, so typewriter text starts from zero after
        /// the fill finishes.
        /// </summary>
        private void Update()
        {
            if (_transition)
            {
                UpdateTransition();
            }
            else
            {
                UpdateText();
                // Draw runs before Update. If Draw switches state, as code entry does, this call
                // already reaches the new state, because _state is read again here.
                _state.Update(this);
            }
        }


        /// <summary>
        /// Clearing comes before Enter so the buttons the new state spawns are kept.
        /// </summary>
        private void SwitchState(State newState)
        {
            ClearButtons();

            _state = newState;
            _state.Enter(this);
            _transition = true;
            _transitionState = 0;
        }

        private void ClearButtons()
        {
            // Emptying the list afterwards means repeated calls, such as the per-frame calls in
            // solved states, despawn nothing twice.
            foreach (var button in _buttons) button.Despawn();
            _buttons.Clear();
        }

        /// <summary>
        /// Instantiates the prefab under buttonParent and shifts it along its own x axis. States
        /// pass −0.5, 0 and 0.5 to set three buttons in a row. The button is returned so callers
        /// can restyle it, as the red X does.
        /// </summary>
        private ComputerButton SpawnButton(float offsetX, string text, ComputerButton.Callback callback)
        {
            var buttonObject = Instantiate(buttonPrefab, buttonParent);
            buttonObject.transform.Translate(offsetX, 0, 0);
            buttonObject.name = $"Button ({text})";
            var button = buttonObject.GetComponent<ComputerButton>();
            button.SetText(text);
            button.OnClick += callback;
            _buttons.Add(button);
            return button;
        }

        /// <summary>
        /// StateTime counts seconds spent drawing this state. It grows only through base.Update, so
        /// every Update override calls base.Update first.
        /// </summary>
        private abstract class State
        {
            protected float StateTime;

            public abstract void Draw(ComputerScreen screen, ScreenText screenText);

            public virtual void Enter(ComputerScreen screen)
            {
            }

            public virtual void Update(ComputerScreen screen)
            {
                StateTime += Time.deltaTime;
            }
        }

        private class InsertCardState : State
        {
            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                const string text = "Bienvenue sur l'ordinateur\npersonnel de Bob Peterson.\n\nMerci d'insérer\nvotre Carte d'Accès.";

                // Typewriter reveal at 25 characters per second; after 0.4 s, (int)(10) = 10
                // characters show.
                var length = Math.Min((int)(StateTime * 25), text.Length);
                screenText.DrawText(new Vector2Int(4, 3), text[..length]);

                if (length != text.Length) return;
                screenText.DrawText(new Vector2Int(4, 9), Resources.BoxText, Color.white);
                // (int)(StateTime % 2) is 0 or 1, so the arrow alternates between rows 10 and 11
                // each second.
                screenText.DrawText(new Vector2Int(9, 10 + (int)(StateTime % 2)), Resources.ArrowText);
            }
        }

        private class ScanningCardState : State
        {
            /// <summary>
            /// Switches after 7 s whether or not the player has seen the whole animation; the
            /// progress bar below fills from 3 s to 7 s.
            /// </summary>
            public override void Update(ComputerScreen screen)
            {
                base.Update(screen);
                // ! Transition should happen when "Vérification de la carte.." is finished
                if (StateTime > 7) screen.SwitchState(new AccessGrantedState());
            }

            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                const string text = "Une Carte d'Accès\na été détectée.\n\nVérification de la carte...";

                var length = Math.Min((int)(StateTime * 25), text.Length);
                screenText.DrawText(new Vector2Int(4, 3), text[..length], Color.yellow);

                if (length != text.Length) return;
                screenText.DrawText(new Vector2Int(4, 9), Resources.BoxText, Color.yellow);

                // Draws a 25×3 bar at columns 7–31, rows 12–14. Cell t lights once t <
                // 25·(StateTime−3)/4: none before 3 s, cells 0–12 at 5 s (threshold 12.5), all at
                // 7 s. Dividing by 27 keeps the last cell short of pure green (24/27).
                for (var t = 0; t < 25; t++)
                for (var v = 0; v < 3; v++)
                {
                    Color color;
                    if (t < 25 * ((StateTime - 3) / 4.0f))
                    {
                        color = Color.Lerp(Color.white, Color.green, t / 27.0f);
                    }
                    else
                    {
                        color = Color.black;
                    }

                    screenText.DrawText(new Vector2Int(t + 7, v + 12), "▒", color);
                }
            }
        }

        private class AccessGrantedState : State
        {
            public override void Enter(ComputerScreen screen)
            {
                // OK moves on to code entry; SwitchState clears the buttons, this one included.
                screen.SpawnButton(0, "OK", () =>
                {
                    screen.SwitchState(new EnterMorseCodeState());
                    // ! Sound glitch
                    AkSoundEngine.PostEvent("EnigmeComputerOk", screen.gameObject);
                    return true;
                });
            }

            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                const string text =
                    "Accès autorisé !\n\nVeuillez compléter cette suite\nd'épreuves pour accéder\nau panneau de contrôle.";

                var length = Math.Min((int)(StateTime * 25), text.Length);
                screenText.DrawText(new Vector2Int(4, 3), text[..length], Color.green);

                if (length != text.Length) return;
                screenText.DrawText(new Vector2Int(4, 9), Resources.BoxText, Color.green);
                screenText.DrawText(new Vector2Int(8, 11), Resources.OkText, Color.green);
            }
        }

        /// <summary>
        /// The player builds a 13-symbol dot/dash sequence with three buttons. Input stops growing
        /// at 13 symbols, and X clears both the input and its blink timer.
        /// </summary>
        private class EnterMorseCodeState : State
        {
            /// <summary>
            /// Compared with Equals against the strings the buttons append, so the buttons must use
            /// exactly these two characters.
            /// </summary>
            private const string MorseSolution = "•--•••-••••••";

            private string _enteredMorse = "";
            private float _enteredMorseTime;


            public override void Enter(ComputerScreen screen)
            {
                screen.SpawnButton(-0.5f, "•", () =>
                {
                    // A full entry is frozen until X is pressed. The validation sound plays only
                    // on the symbol that completes a matching entry.
                    if (_enteredMorse.Length == MorseSolution.Length) return false;

                    AkSoundEngine.PostEvent("EnigmeComputerPoint", screen.gameObject);
                    _enteredMorse += "•";

                    if (_enteredMorse.Equals(MorseSolution))
                        AkSoundEngine.PostEvent("EnigmeComputerValider", screen.gameObject);

                    return false;
                });
                screen.SpawnButton(0f, "-", () =>
                {
                    if (_enteredMorse.Length == MorseSolution.Length) return false;

                    AkSoundEngine.PostEvent("EnigmeComputerTraits", screen.gameObject);
                    _enteredMorse += "-";

                    if (_enteredMorse.Equals(MorseSolution))
                        AkSoundEngine.PostEvent("EnigmeComputerValider", screen.gameObject);

                    return false;
                });
                screen
                    .SpawnButton(0.5f, "X", () =>
                    {
                        _enteredMorse = "";
                        _enteredMorseTime = 0;
                        AkSoundEngine.PostEvent("EnigmeComputerX", screen.gameObject);
                        return false;
                    })
                    .SetColor(Color.red);
            }

            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                const string text = "Merci d'entrer votre\nmot de passe.\nIndication : \"Cadette\"";

                var length = Math.Min((int)(StateTime * 15), text.Length);
                screenText.DrawText(new Vector2Int(4, 3), text[..length], Color.white);

                var color = new Color(r: 0.5f, g: 0.5f, b: 0.5f, a: 0.5f);
                var codeColor = Color.white;

                // Draws a 3×3 single-line box at (7+offsetX, 10+offsetY) and, if that many symbols
                // exist, the entered symbol at its center. Box and symbol colors come from the
                // enclosing variables, so they reflect whatever the blink logic set before the
                // calls.
                void DrawMorseRect(int index, int offsetX, int offsetY)
                {
                    screenText.DrawRectangle(new RectInt(7 + offsetX, 10 + offsetY, 3, 3), color, true);

                    if (_enteredMorse.Length <= index) return;
                    screenText.DrawText(new Vector2Int(7 + offsetX + 1, 10 + offsetY + 1),
                        _enteredMorse[index].ToString(), codeColor);
                }

                // Once 13 symbols are in, the timer counts up here in Draw, once per frame. In the
                // second half of each second the boxes turn green if correct or red if wrong; 1.7
                // s gives 0.7 ≥ 0.5, so they are colored. A wrong entry blinks until X; a correct
                // one removes the buttons and after 5 s resets and moves to link matching.
                if (_enteredMorse.Length == MorseSolution.Length)
                {
                    _enteredMorseTime += Time.deltaTime;
                    if (_enteredMorseTime % 1 >= 0.5)
                    {
                        if (_enteredMorse.Equals(MorseSolution))
                        {
                            screen.ClearButtons();
                            color = Color.green;
                            codeColor = Color.green;
                        }
                        else
                        {
                            color = Color.red;
                            codeColor = Color.red;
                        }
                    }

                    if (_enteredMorseTime >= 5 && _enteredMorse.Equals(MorseSolution))
                    {
                        _enteredMorse = "";
                        _enteredMorseTime = 0;
                        screen.SwitchState(new LinkElementsState());
                    }
                }


                // Drawn before the boxes; its interior is left untouched, so the boxes at columns
                // 7–29, rows 10–15 sit inside the frame at columns 6–30, rows 9–16.
                screenText.DrawRectangle(new RectInt(6, 9, 25, 8), new Color(r: 0.12f, g: 0.26f, b: 0.35f));

                // The uneven offsets leave extra blank columns between some boxes, splitting the
                // 13 slots into groups over two rows.
                DrawMorseRect(0, 0, 0);
                DrawMorseRect(1, 3, 0);
                DrawMorseRect(2, 7, 0);
                DrawMorseRect(3, 10, 0);
                DrawMorseRect(4, 13, 0);
                DrawMorseRect(5, 16, 0);
                DrawMorseRect(6, 0, 3);
                DrawMorseRect(7, 3, 3);
                DrawMorseRect(8, 6, 3);
                DrawMorseRect(9, 9, 3);
                DrawMorseRect(10, 13, 3);
                DrawMorseRect(11, 16, 3);
                DrawMorseRect(12, 20, 3);

                screenText.DrawText(new Vector2Int(35, 19), "1/2");
            }
        }

        /// <summary>
        /// _links[i] is the bottom column that top column i points to. OK moves the selection,
        /// while &lt;&lt; and &gt;&gt; rotate the selected target through 0–2. The puzzle is solved
        /// when the array equals {2, 0, 1}; buttons are then removed and FinalButtonState follows 3
        /// s later.
        /// </summary>
        private class LinkElementsState : State
        {
            /// <summary>
            /// The start value already holds a duplicate; nothing forces the links to form a
            /// permutation.
            /// </summary>
            private int[] _links = { 1, 2, 2 };

            /// <summary>
            /// Draws rows 8–15 from column 11 + 8·top, moving multiplierX columns per row. With top
            /// 1 and down 0: delta 1, "╱", −1, so the link runs from column 19 to column 12. With
            /// top 0 and down 2, "╲_" steps +2 and ends at column 25.
            /// </summary>
            private void DrawLink(ScreenText screenText, int top, int down)
            {
                var color = Color.white;

                // The solved green blink takes priority over the magenta selection highlight.
                if (_links.SequenceEqual(new[] { 2, 0, 1 }) && StateTime % 1 < 0.5f) color = Color.green;
                else if (top == _currentLink) color = Color.magenta;


                var delta = Math.Abs(top - down);
                var text = "";
                var multiplierX = 0;

                // Values stay in 0–2, so delta is 0, 1 or 2 and these cases cover every link.
                switch (delta)
                {
                    case 0:
                        text = "|";
                        multiplierX = 0;
                        break;
                    case 1:
                        text = top < down ? "╲" : "╱";
                        multiplierX = top < down ? 1 : -1;
                        break;
                    case 2:
                        text = top < down ? "╲_" : "_╱";
                        multiplierX = top < down ? 2 : -2;
                        break;
                }

                for (var i = 0; i < 8; i++)
                {
                    screenText.DrawText(new Vector2Int(11 + top * 8 + multiplierX * i, 8 + i), text, color);
                }
            }

            private int _currentLink;
            private float _winTime;

            public override void Enter(ComputerScreen screen)
            {
                screen.SpawnButton(-0.5f, "<<", () =>
                {
                    // Adding the length before the modulo keeps the index non-negative: 0 becomes
                    // (0 − 1 + 3) % 3 = 2.
                    _links[_currentLink] = (_links[_currentLink] - 1 + _links.Length) % _links.Length;
                    AkSoundEngine.PostEvent("EnigmeComputerFleche", screen.gameObject);

                    if (_links.SequenceEqual(new[] { 2, 0, 1 }))
                        AkSoundEngine.PostEvent("EnigmeComputerValider", screen.gameObject);
                    
                    return false;
                });
                screen.SpawnButton(0f, ">>", () =>
                {
                    _links[_currentLink] = (_links[_currentLink] + 1) % _links.Length;
                    AkSoundEngine.PostEvent("EnigmeComputerFleche", screen.gameObject);
                    
                    if (_links.SequenceEqual(new[] { 2, 0, 1 }))
                        AkSoundEngine.PostEvent("EnigmeComputerValider", screen.gameObject);
                    
                    return false;
                });
                screen.SpawnButton(0.5f, "OK", () =>
                {
                    _currentLink = (_currentLink + 1) % _links.Length;
                    AkSoundEngine.PostEvent("EnigmeComputerOk", screen.gameObject);
                    return false;
                });
            }


            public override void Update(ComputerScreen screen)
            {
                base.Update(screen);

                // _winTime is separate from StateTime, so the 3 s delay counts from the moment of
                // solving.
                if (_links.SequenceEqual(new[] { 2, 0, 1 }))
                {
                    screen.ClearButtons();
                    _winTime += Time.deltaTime;
                    if (_winTime > 3) screen.SwitchState(new FinalButtonState());
                }
            }

            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                const string text = "Merci de résoudre ce dernier\nsystème de sécurité.\n";

                var length = Math.Min((int)(StateTime * 15), text.Length);
                screenText.DrawText(new Vector2Int(4, 3), text[..length], Color.white);


                // A B T
                var color = Color.white;
                if (_links.SequenceEqual(new[] { 2, 0, 1 }) && StateTime % 1 < 0.5f) color = Color.green;
                screenText.DrawText(new Vector2Int(9, 7), "Abbie", color);
                screenText.DrawText(new Vector2Int(18, 7), "Bob", color);
                screenText.DrawText(new Vector2Int(25, 7), "Thomas", color);

                // _|_
                DrawLink(screenText, 0, _links[0]);
                DrawLink(screenText, 1, _links[1]);
                DrawLink(screenText, 2, _links[2]);

                // 42 13 6
                screenText.DrawText(new Vector2Int(11, 16), "42", color);
                // The bottom values sit at columns 11, 19 and 27, where links start (11 +
                // 8·index), so a straight link ends right above its value.
                screenText.DrawText(new Vector2Int(19, 16), "13", color);
                screenText.DrawText(new Vector2Int(27, 16), "6", color);

                // Page 2
                screenText.DrawText(new Vector2Int(35, 19), "2/2");
            }
        }


        /// <summary>
        /// GO starts encoding. _completion grows by 0.05 per second, reaching 1 after 20 s and 1.1
        /// after 22 s.
        /// </summary>
        private class FinalButtonState : State
        {
            private float _completion;
            private bool _pressed;

            public override void Enter(ComputerScreen screen)
            {
                base.Enter(screen);

                screen.SpawnButton(0, "GO", () =>
                {
                    _pressed = true;
                    AkSoundEngine.PostEvent("EnigmeComputerLoading", screen.gameObject);
                    return true;
                });
            }

            public override void Update(ComputerScreen screen)
            {
                base.Update(screen);

                if (_pressed)
                {
                    _completion += Time.deltaTime * 0.05f;
                    // allowTakeBack also guards the finish sound, so it plays once; the card can
                    // then be released, which triggers the shutdown in Start's handler.
                    if (_completion >= 1.1f && !screen.cardReader.allowTakeBack)
                    {
                        AkSoundEngine.PostEvent("EnigmeComputerFinish", screen.gameObject);
                        screen.cardReader.allowTakeBack = true;
                    }
                }
            }

            public override void Draw(ComputerScreen screen, ScreenText screenText)
            {
                screenText.DrawText(new Vector2Int(2, 2), Resources.ControlPanelText, Color.gray);
                screenText.DrawText(new Vector2Int(10, 5), "Panneau de contrôle", Color.white);

                // Between 1 and 1.1 the full bar shows "Terminé !"; from 1.1 the success box
                // replaces the bar.
                if (_completion >= 1.1f)
                {
                    screenText.DrawText(new Vector2Int(2, 10), Resources.BigBoxText, Color.green);
                    screenText.DrawText(new Vector2Int(5, 12), "L'encodage de la carte s'est\nterminé avec succès !",
                        Color.green);
                    screenText.DrawText(new Vector2Int(5, 14), "Vous pouvez récupérer\nla carte d'accès.",
                        new Color(1, 0.72f, 0.27f));
                    return;
                }

                screenText.DrawText(new Vector2Int(2, 10), Resources.BigBoxText);
                // Draws a 31×3 bar at columns 4–34, rows 13–15, shading red to green. Cell b
                // lights when b < 31·_completion; at 0.5 the threshold is 15.5, so cells 0–15
                // light.
                for (var b = 0; b < 31; b++)
                for (var v = 0; v < 3; v++)
                {
                    Color color;
                    if (b < 31 * _completion)
                    {
                        color = Color.Lerp(Color.red, Color.green, b / 31.0f);
                    }
                    else
                    {
                        color = Color.black;
                    }

                    screenText.DrawText(new Vector2Int(b + 4, v + 13), "▒", color);
                }

                screenText.DrawText(new Vector2Int(4, 12), "Encodage :");
                if (_completion >= 1) screenText.DrawText(new Vector2Int(15, 12), "Terminé !", Color.green);
                else if (_pressed) screenText.DrawText(new Vector2Int(15, 12), "En cours...", Color.yellow);
                else screenText.DrawText(new Vector2Int(15, 12), "Prêt");
            }
        }
    }
}
