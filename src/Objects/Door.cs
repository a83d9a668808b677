/*
 * Slides a door between its starting local position and that position plus offset, as a state
 * machine driven by DoorOpener components. Openers write Opening or Closing, and Update then
 * starts the matching coroutine once; that coroutine eases the position along a shared curve over
 * duration seconds and ends in Opened or Closed. While the door is Opened, every opener is told to
 * close once the player is farther than distanceToClose from the door's parent.
 */
using System.Collections;
using Data;
using Spaceship.Props;
using UnityEngine;

namespace Objects {
	public class Door : MonoBehaviour {
		private Data.PlayerData player;
		
		[SerializeField]
		private DoorOpener[] openers;

		[SerializeField]
		private string toggleSound = "Door_Open";

		public enum State {
			Closed,
			Closing,
			Opened,
			Opening,
		}

		public State state = State.Closed;

		[SerializeField]
		private Vector3 offset;

		[SerializeField]
		private float duration;
		
		/// <summary>
		/// A negative value turns off closing by distance.
		/// </summary>
		[SerializeField]
		private float distanceToClose;

		
		private AnimationCurve curve;

		
		private Vector3 posTarget;
		private Vector3 posOrigin;

		/// <summary>
		/// These flags keep Update from starting another coroutine on every frame while one is
		/// still running.
		/// </summary>
		private bool isOpening;
		private bool isClosing;

		// Start is called before the first frame update
		private void Start()
		{
			player = Singleton <Toolbox>.Instance.Get <PlayerData>();
			posOrigin = transform.localPosition;
			posTarget = posOrigin + offset;
			ScriptableObjects.ObjectToMoveParameter parameter = Resources.Load<ScriptableObjects.ObjectToMoveParameter>("ScriptableObjects/ObjectToMoveParameter");
			curve = parameter.curve;
		}

		// Object movement
		private void Update () {
			switch (state)
			{
				case State.Opened:
					if (distanceToClose >= 0 && Vector3.Distance(player.Player.transform.position, transform.parent.position) > distanceToClose)
					{
						foreach (var opener in openers)
						{
							opener.CloseObjects();
						}
					}
					break;
				case State.Opening:
					if (!isOpening)
					{
						StartCoroutine(DoorOpen());
					}
					break;
				case State.Closing:
					if (!isClosing)
					{
						StartCoroutine(DoorClose());
					}
					break;
			}
		}

		private IEnumerator DoorOpen()
		{
			isOpening = true;
			if (!string.IsNullOrEmpty(toggleSound))
			{
				AkSoundEngine.PostEvent(toggleSound, gameObject);
			}
			float timer = 0;
			Vector3 tempPos = transform.localPosition;

			while (timer < 1)
			{
				float curveValue = curve.Evaluate(timer);

				transform.localPosition = Vector3.Lerp(tempPos, posTarget, curveValue);
				// Normalised progress: with duration 0.5 at 60 frames per second it gains about
				// 0.033 a frame, about 30 frames in all.
				timer += (Time.deltaTime)/duration;

				yield return null;
				
			}

			transform.localPosition = posTarget;
			state = State.Opened;
			isOpening = false;
		}
		
		private IEnumerator DoorClose()
		{
			isClosing = true;
			if (!string.IsNullOrEmpty(toggleSound))
			{
				AkSoundEngine.PostEvent(toggleSound, gameObject);
			}
			float timer = 0;
			Vector3 tempPos = transform.localPosition;

			while (timer < 1)
			{
				// Runs the curve backwards in time so closing mirrors opening: at timer 0.25 this
				// gives 1 - curve(0.75).
				float curveValue = (1 - curve.Evaluate(1 - timer));

				transform.localPosition = Vector3.Lerp(tempPos, posOrigin, curveValue);
				timer += (Time.deltaTime)/duration;

				yield return null;
				
			}
			transform.localPosition = posOrigin;
			state = State.Closed;
			isClosing = false;
		}
	}
}
