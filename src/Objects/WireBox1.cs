/*
 * Runs a three-wire panel tied to a fire, where the first wire starts cut and the others start
 * intact. Highlighting and click toggling work as in WireBox, with a 2-unit raycast from the main
 * camera. The solution check ignores the third wire and, on a match, starts ExtinctionDesFeux.
 * That coroutine plays the extinguisher, removes the fire, its hit box and its light after 3
 * seconds, and stops the fog and the extinguisher 5 seconds later.
 */
using System.Collections;
using Data;
using Puzzle;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.VFX;

namespace Objects {
	public class WireBox1 : MonoBehaviour {
		private static readonly int OutlineColorProperty = Shader.PropertyToID("_OutlineColor");

		private struct Wire {
			public GameObject GameObject;
			public Color      Color;
			public bool       Cut;
		}

		public const int WireCount = 3;

		public GameObject[] wirePrefabs    = new GameObject[WireCount];
		public GameObject[] cutWirePrefabs = new GameObject[WireCount];

		public Light        light;
		public Sprite       wireOnSprite;
		public Sprite       wireOffSprite;

		//Feu seconde épreuve
		public ParticleSystem fire;
		public ParticleSystem extinction;
		public VisualEffect fog;
		public GameObject fireHitBox;
		public GameObject Sound;
		public GameObject fireLight;

		private Camera       _mainCamera;
		private UI           _ui;
		private Wire[]       _wires;
		private int          _highlightedWire = -1;
		private SecondWiresPuzzle _puzzle;

		// Start is called before the first frame update
		void Start () {

			// Stops the extinguisher particles until ExtinctionDesFeux plays them.
			extinction.Stop (true, ParticleSystemStopBehavior.StopEmitting);

			_mainCamera = Camera.main;
			_ui = FindObjectOfType <UI> ();

			// Wire initialization.
			_wires = new Wire[WireCount];
			for (var i = 0; i < WireCount; i++) {
				// Wire 0 starts cut, so it spawns from the cut prefab and its icon shows the off
				// sprite.
				_wires[i].Cut = i == 0;
				_wires[i].GameObject = Instantiate (_wires[i].Cut? cutWirePrefabs[i] : wirePrefabs[i], transform);
			}

			// Set the wire colors.
			_wires[0].Color = new Color (0.59f, 0.15f, 0.15f, 1f);
			_wires[1].Color = new Color (0.18f, 0.76f, 0.18f, 1f);
			_wires[2].Color = new Color (0.78f, 0.7f, 0.24f, 1f);

			// Reference puzzle.
			GameData data = Singleton <Toolbox>.Instance.Get <GameData> ();
			_puzzle = data.GetPuzzle <SecondWiresPuzzle> ();
		}

		IEnumerator ExtinctionDesFeux ()
		{
			extinction.Play(true);
			Sound.SetActive(true);
			float timer = 0f;
			while (timer < 3f)
			{
				timer += Time.deltaTime;
				
				yield return null;
			}

			
			timer = 0f;
			// StopEmitting lets particles already alive finish instead of clearing them at once.
			fire.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			fireHitBox.SetActive(false);
			fireLight.SetActive(false);
			AkSoundEngine.PostEvent("StopFire", gameObject);
			while (timer < 5f)
			{
				timer += Time.deltaTime;
				
				yield return null;
			}
			
			fog.Stop();
			extinction.Stop(true, ParticleSystemStopBehavior.StopEmitting);

			yield return true;
		}

		private bool CompareWithSolution () {
			for (var i = 0; i < WireCount; i++) {
				// Index 2 is skipped, so the third wire's state never affects the result; only
				// wires 0 and 1 must match Solution.
				if( i==2) continue;
				if (SecondWiresPuzzle.Solution[i] != _wires[i].Cut) {
					return false;
				}
			}

			// Starting the coroutine is a side effect of this check, and the guard lets it start
			// only while the puzzle is not yet completed.
			if (!_puzzle.completed)
			{
				StartCoroutine(ExtinctionDesFeux());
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
				if (hit.collider &&
				    hit.collider.transform.IsChildOf (_wires[i].GameObject.transform)) {
					UpdateHighlightedWire (i);
					if (Input.GetMouseButtonDown (0)) {
						// Toggling lets a second click restore a wire, including wire 0, which
						// starts cut.
						_wires[i].Cut = !_wires[i].Cut;
						if (_wires[i].Cut) {
							AkSoundEngine.PostEvent ("WirePlugOff", gameObject);
						}
						else {
							AkSoundEngine.PostEvent ("WirePlugOn", gameObject);
						}
						// Destroy takes effect at the end of the frame; the next frame's
						// UpdateHighlightedWire outlines the replacement.
						Destroy (_wires[i].GameObject);
						// Swaps the actual and cut wire.
						_wires[i].GameObject = Instantiate (_wires[i].Cut ? cutWirePrefabs[i] : wirePrefabs[i], transform);
						// if the puzzle is solved...
						if (CompareWithSolution ()) {
							_puzzle.Complete ();
							AkSoundEngine.PostEvent ("Wires_Success", gameObject);
							light.color = Color.green;
							// Clears the highlight here because later frames return early once the
							// puzzle is completed.
							UpdateHighlightedWire (-1);
						}
					}
					return;
				}
			}
			UpdateHighlightedWire (-1);
		}

		/// <summary>
		/// Turns off the old outline before turning on the new one, so at most one wire is
		/// outlined; the cursor icon is hidden only on a change from a wire to none.
		/// </summary>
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
