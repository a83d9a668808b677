/*
 * Holds shared game state: lists of registered selectables and items, mouse readings taken each
 * frame, one instance of each puzzle keyed by its type, raycast layer names and the current game
 * state. Awake fills all of this, locks and hides the cursor, and starts in InGame. Puzzles can be
 * looked up by enum through the dictionary, or by class through a linear search that returns null
 * when no stored puzzle's runtime type is exactly T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Data
{
    public class GameData : MonoBehaviour
    {
        #region Fields

        public List<OldSelectable> Selectables { get; private set; }
        public List<OldItem> Items { get; private set; }

        #region Player Inputs

        /// <summary>
        /// Refreshed every frame in Update with the screen position of the mouse.
        /// </summary>
        public Vector3 PosMouse { get; private set; }

        public Vector3 PosCursor { get; private set; }
        /// <summary>
        /// Raw mouse axis deltas for the current frame.
        /// </summary>
        public Vector2 MouseInput { get; private set; }

        public float mouseSensitivity = 20f;

        #endregion

        //Puzzles
        public Dictionary<Puzzle.Puzzle.Type, Puzzle.Puzzle> puzzles;

        /// <summary>
        /// A distance limit kept here for interaction code. Nothing in the code shown reads it.
        /// </summary>
        public float maximumObjectsDistance = 2.5f;

        #endregion


        /// <summary>
        /// Both arrays are replaced in Awake, so values set in the Inspector are overwritten.
        /// </summary>
        public string[] namesLayersToIgnore;
        public string[] namesLayersForPlayerRaycast;

        public bool inCredits = false;


        #region GameManager States

        public enum State { InGame, PauseMenu, End }
        public State state;

        #endregion


        #region Methods

        #region GameManager Specific Methods

        /// <summary>
        /// The lists and puzzle dictionary only exist after this runs, so AddSelectable, AddItem
        /// and the puzzle lookups fail if called before Awake.
        /// </summary>
        private void Awake()
        {
            Selectables = new List<OldSelectable>();
            Items = new List<OldItem>();
            puzzles = new Dictionary<Puzzle.Puzzle.Type, Puzzle.Puzzle>
            {
                { Puzzle.Puzzle.Type.Wires, new Puzzle.WiresPuzzle() },
                { Puzzle.Puzzle.Type.SecondWires, new Puzzle.SecondWiresPuzzle() },
                { Puzzle.Puzzle.Type.Generator, new Puzzle.GeneratorPuzzle() },
                { Puzzle.Puzzle.Type.Zodiac, new Puzzle.ZodiacPuzzle() },
                { Puzzle.Puzzle.Type.Laser, new Puzzle.LaserPuzzle() }
            };
            namesLayersToIgnore = new string[3] { "Ignore Raycast", "Player", "Sound" };
            namesLayersForPlayerRaycast = new string[3] { "Selectable", "Observable", "Grabbable" };

            // Hides the cursor and locks it to the screen center, so MouseInput can drive camera
            // look.
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            state = State.InGame;
        }

        private void Update()
        {
            PosMouse = Input.mousePosition;
            MouseInput = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        }

        #endregion

        /// <summary>
        /// Duplicates are not checked, so adding the same selectable twice lists it twice.
        /// </summary>
        public void AddSelectable(OldSelectable _selectable)
        {
            Selectables.Add(_selectable);
        }

        public void AddItem(OldItem _item)
        {
            Items.Add(_item);
        }

        public void Load()
        {

        }

        public void Save()
        {

        }

        #region Puzzle Methods

        /// <summary>
        /// Récupère le puzzle de type T
        /// </summary>
        /// <typeparam name="T">Type du puzzle</typeparam>
        /// <returns>Puzzle indiqué</returns>
        public T GetPuzzle<T>() where T : Puzzle.Puzzle => puzzles.Values.ToList().Find(puzzle => puzzle.GetType() == typeof(T)) as T;

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type that Awake did not
        /// register.
        /// </summary>
        public Puzzle.Puzzle GetPuzzle(Puzzle.Puzzle.Type type) => puzzles[type];

        /// <summary>
        /// Complète le puzzle de type T
        /// </summary>
        /// <typeparam name="T">Type du puzzle</typeparam>
        public void CompletePuzzle<T>() where T : Puzzle.Puzzle => GetPuzzle<T>().Complete();

        /// <summary>
        /// The puzzle's Complete runs on the instance stored under the given type.
        /// </summary>
        public void CompletePuzzle(Puzzle.Puzzle.Type type) => GetPuzzle(type).Complete();

        #endregion



        #endregion


    }
}
