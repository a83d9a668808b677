/*
 * Drives a clickable 3D button. On start it grows from zero to full scale over about a second
 * while rising. Each frame until clicked, the moving text bobs in depth, and a left click whose
 * camera ray hits this button invokes OnClick. Despawn shrinks the button and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0618

namespace Puzzles.Computer
{
	/// <summary>
	/// Un bouton que l'on peut cliquer. Le texte mobile
	/// utilisé par ce bouton oscille en profondeur.
	/// </summary>
	public class ComputerButton : MonoBehaviour
	{
		public Text movingText;

		public Text staticText;

		bool _clicked;

		public delegate bool Callback();

		public event Callback OnClick;

		/// <summary>
		/// Started by name, so the coroutine must keep the method name SpawnAnimation.
		/// </summary>
		void Start() => StartCoroutine("SpawnAnimation");

		IEnumerator SpawnAnimation()
		{
			float time = 0;

			while (time < 1)
			{
				time += Time.deltaTime;
				time = Mathf.Min(time, 1);
				transform.localScale = new Vector3(time, time, time);
				// The upward step is scaled by time, so the rise speeds up as the button grows.
				// Once time reaches 1, the factor 1 - time makes the final step zero.
				transform.Translate(0, Mathf.Min(Time.deltaTime, 1 - time) * 0.25f * time, 0);
				yield return null;
			}
		}

		IEnumerator DespawnAnimation()
		{
			float time = 1;

			// Ends once the scale reaches zero, then the object is destroyed.
			while (time > 0)
			{
				time -= Time.deltaTime;
				time = Mathf.Max(time, 0);
				transform.localScale = new Vector3(time, time, time);
				transform.Translate(0, -Mathf.Min(Time.deltaTime, time) * 0.25f * time, 0);
				yield return null;
			}

			Destroy(this.gameObject);
		}

		public void Despawn()
		{
			// Setting _clicked first stops Update from bobbing the text or accepting further
			// clicks while the button shrinks.
			_clicked = true;
			StartCoroutine("DespawnAnimation");
		}

		void Update()
		{
			if (_clicked) return;

			var localPosition = movingText.rectTransform.localPosition;
			// Depth swings between -40 and -20 around -30, completing one cycle every 2π seconds.
			localPosition.z = -30f + Mathf.Sin(Time.time) * 10f;
			movingText.rectTransform.localPosition = localPosition;

			Transform cameraTransform = Camera.main.transform;
			// The ray starts at the main camera and follows its forward direction for 10 units.
			// Any collider on this object or a descendant counts as a hit.
			if (Input.GetMouseButtonDown(0) && Physics.Raycast(cameraTransform.position, cameraTransform.forward, out RaycastHit hit, 10f) && hit.collider.transform.IsChildOf(transform))
			{
				// The button despawns only when a handler returns true. With several subscribers,
				// the delegate returns the last handler's result.
				if (OnClick != null && OnClick())
				{
					Despawn();
				}
			}
		}

		public void SetText(string text)
		{
			movingText.text = text;
			staticText.text = text;
		}

		public void SetColor(Color color)
		{
			movingText.color = color;
		}
	}
}
