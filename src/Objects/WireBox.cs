/*
 * Runs a five-wire cutting panel that the player aims at with the centre of the main camera. Start
 * spawns every wire intact and finds the WiresPuzzle. On each frame Update raycasts up to 2 units
 * ahead, outlines the wire hit and shows its colour and cut state under the cursor, and a left
 * click toggles that wire by swapping its prefab. Once every cut state equals
 * WiresPuzzle.Solution, the puzzle completes, the light turns green and Update stops doing
 * anything.
 */
using Data;
using Puzzle;
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class WireBox : MonoBehaviour {
		private static readonly int OutlineColorProperty = Shader.PropertyToID("_OutlineColor");

		/// <summary>
		/// Per-wire state: the spawned object, the tint for the cursor icon, and whether the wire
		/// is cut.
		/// </summary>
		private struct Wire {
			public GameObject GameObject;
			public Color      Color;
			public bool       Cut;
		}

		public const int WireCount = 5;

		/// <summary>
		/// Entry i of each array is wire i in intact and cut form; both arrays need WireCount
		/// prefabs.
		/// </summary>
		public GameObject[] wirePrefabs    = new GameObject[WireCount];
		public GameObject[] cutWirePrefabs = new GameObject[WireCount];

		public Light        light;
		public Sprite       wireOnSprite;
		public Sprite       wireOffSprite;

		private Camera       _mainCamera;
		private UI           _ui;
		private Wire[]       _wires;
		private int          _highlightedWire = -1;
		private WiresPuzzle  _puzzle;

		// Start is called before the first frame update
		void Start () {
			_mainCamera = Camera.main;
			_ui = FindObjectOfType <UI> ();

			// Wire initialization.
			_wires = new Wire[WireCount];
			for (var i = 0; i < WireCount; i++) {
				_wires[i].GameObject = Instantiate (wirePrefabs[i], transform);
				_wires[i].Cut = false;
			}

			// Set the wire colors.
			_wires[0].Color = new Color (0.59f, 0.15f, 0.15f, 1f);
			// Wire 2 below shares wire 0's colour, so the icon tint alone does not tell those two
			// apart.
			_wires[1].Color = new Color (0.18f, 0.21f, 0.74f, 1f);
			_wires[2].Color = new Color (0.59f, 0.15f, 0.15f, 1f);
			_wires[3].Color = new Color (0.18f, 0.76f, 0.18f, 1f);
			_wires[4].Color = new Color (0.78f, 0.7f, 0.24f, 1f);

			// Reference puzzle.
			GameData data = Singleton <Toolbox>.Instance.Get <GameData> ();
			_puzzle = data.GetPuzzle <WiresPuzzle> ();
		}

		private bool CompareWithSolution () {
			for (var i = 0; i < WireCount; i++) {
				// Solution needs at least WireCount entries, with true meaning that wire must be
				// cut.
				if (WiresPuzzle.Solution[i] != _wires[i].Cut) {
					return false;
				}
			}

			return true;
		}

		private void Update() {
			if (_puzzle.completed || !_mainCamera) {
				return;
			}

			Transform mainCameraTransform = _mainCamera.transform;
			if (!Physics.Raycast (mainCameraTransform.position, mainCameraTransform.forward, out RaycastHit hit, 2f)) {
				UpdateHighlightedWire (-1);
				return;
			}

			for (var i = 0; i < WireCount; i++) {
				// IsChildOf is also true for the wire's own transform, so a hit on the root or on
				// any child counts.
				if (hit.collider &&
				    hit.collider.transform.IsChildOf (_wires[i].GameObject.transform)) {
					UpdateHighlightedWire (i);
					if (Input.GetMouseButtonDown (0)) {
						_wires[i].Cut = !_wires[i].Cut;
						if (_wires[i].Cut) {
							AkSoundEngine.PostEvent ("WirePlugOff", gameObject);
						}
						else {
							AkSoundEngine.PostEvent ("WirePlugOn", gameObject);
						}
						// The next frame's UpdateHighlightedWire moves the outline and icon to the
						// new object at this index.
						Destroy (_wires[i].GameObject);
						// Swaps the actual and cut wire.
						_wires[i].GameObject = Instantiate (_wires[i].Cut ? cutWirePrefabs[i] : wirePrefabs[i], transform);
						// if the puzzle is solved...
						if (CompareWithSolution ()) {
							_puzzle.Complete ();
							AkSoundEngine.PostEvent ("Wires_Success", gameObject);
							light.color = Color.green;
							// Clears the highlight now, since Update returns early on later frames
							// while _puzzle.completed is set.
							UpdateHighlightedWire (-1);
						}
					}
					return;
				}
			}
			UpdateHighlightedWire (-1);
		}

		private void UpdateHighlightedWire (int newHighlightedWire) {
			// Remember the previously highlighted wire.
			int previousWire = _highlightedWire;

			// Disable the outline on the (no longer) highlighted wire.
			if (_highlightedWire != -1) {
				int id = _highlightedWire;
				_wires[id].GameObject.GetComponentInChildren <Outline.Outline> ().enabled = false;
			}

			_highlightedWire = newHighlightedWire;
			if (_highlightedWire != -1) {
				// Enable the outline.
				int id = newHighlightedWire;
				_wires[id].GameObject.GetComponentInChildren <Outline.Outline> ()
						  .enabled = true;
				// Set the UI.
				_ui.underCursorImage.enabled = true;
				_ui.underCursorImage.sprite = _wires[id].Cut ? wireOffSprite : wireOnSprite;
				_ui.underCursorImage.color = _wires[id].Color;
			}
			else if (_highlightedWire != previousWire) {
				// Unset the UI if another wire was highlighted before.
				_ui.underCursorImage.enabled = false;
			}
		}
	}
}
