/*
 * Base for objects the player can observe. Awake caches shared data and the starting pose, and
 * Start attaches a disabled outline to each renderer. Each frame, Update decides visibility with a
 * camera line cast and fades the outline with distance. Observe and Release run ChangePosition to
 * move the object to a focus point or back to its start, and canRelease stays false while the move
 * runs.
 */
using System.Collections;
using Data;
using UnityEngine;
using Outline;
using Interfaces;

public abstract class OldObservable : MonoBehaviour, IObservable
{
	protected GameData gameData;
	protected PlayerData playerData;

	protected Camera mainCamera;

	Renderer[] outlinedMeshes;
	Outline.Outline[] outlines;
	
	Vector3 startingPosition;
	public Quaternion startingRotation;

	[HideInInspector] public bool canRelease;

	bool becomeVisible;
	
	protected Color colorOutline;

	public bool IsVisible { get; private set; }
	
	protected virtual void Awake()
	{
		gameData = Toolbox.Instance.Get<GameData>();
		playerData = Toolbox.Instance.Get<PlayerData>();

		mainCamera = Camera.main;

		startingPosition = transform.position;
		startingRotation = transform.rotation;

		colorOutline = Color.white;
		
		Debug.LogWarning("The usage of OldGrabbable is deprecated, please use Grabbable instead.", gameObject);
	}
	
	protected virtual void Start()
	{
		outlinedMeshes = gameObject.GetComponents<Renderer>();
		outlines = new Outline.Outline[outlinedMeshes.Length];
		for (int i = 0; i < outlinedMeshes.Length; i++)
		{
			GameObject obj = outlinedMeshes[i].gameObject;
			// The ref binds to the array slot, so both TryGetComponent and AddComponent write
			// straight into outlines[i].
			ref Outline.Outline outline = ref outlines[i];
			
			if (!obj.TryGetComponent(out outline))
			{
				outline = obj.AddComponent<Outline.Outline>();
			}
			
			outline.enabled = false;
			outline.color = colorOutline;
		}
	}

	protected virtual void Update()
	{
		float distanceFromCamera = Vector3.Distance(transform.position, mainCamera.transform.position);
		// With maximumObjectsDistance 5, fadeEdge is 3.5: alpha is 1 up to 3.5 units, 0.5 at 4.5
		// and 0 at 5.5, which is also where the outline is switched off.
		float fadeEdge = gameData.maximumObjectsDistance +0.5f - 2;
		
		bool outlineVisible;

		// A held object is never reported as visible, so it is not outlined while in hand.
		if (playerData.ObjectInHand != this)
		{
			// Checked only while the renderer is on screen; the object counts as visible only if
			// the first hit from the camera is its own collider.
			if (becomeVisible && Physics.Linecast(mainCamera.transform.position, transform.position, out RaycastHit hit))
			{
				IsVisible = hit.collider.gameObject == gameObject;
				outlineVisible = distanceFromCamera <= gameData.maximumObjectsDistance + 0.5f && IsVisible;
			}
			else
			{
				outlineVisible = IsVisible = false;
			}
		}
		else
		{
			outlineVisible = IsVisible = false;
		}
		
		foreach (Outline.Outline outline in outlines)
		{
			outline.alpha = 1f - Mathf.Clamp((distanceFromCamera - fadeEdge) / 2f, 0f, 1f);
			outline.enabled = outlineVisible;
		}
	}

	public IEnumerator ChangePosition(Vector3 _targetPosition, bool _release = false)
	{
		canRelease = false;
		
		float timer = 0;
		// Each frame lerps from the current position by a factor of timer*2, which stays below 1,
		// over about half a second.
		while (timer < 0.5f)
		{
			transform.position = Vector3.Lerp(transform.position, _targetPosition, timer * 2);
			if (_release)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, startingRotation, timer * 2);
			}
			timer += Time.deltaTime;
			
			yield return null;
		}

		// Only the return trip clears the hand and plays a landing sound: Mug for objects whose
		// name contains Mug, Objet_Table otherwise.
		if (_release)
		{
			playerData.ReleaseObjectInHand();

			if (gameObject.name.Contains("Mug"))
			{ 
				AkSoundEngine.PostEvent("Mug", gameObject);
			}
			else 
			{
				AkSoundEngine.PostEvent("Objet_Table", gameObject);
			}
		}
		
		canRelease = true;
	}

	public virtual void Observe(Vector3 _focusPosition)
	{
		StartCoroutine(ChangePosition(_focusPosition));
		playerData.SetObjectInHand(this, false);
	}

	public virtual void Release()
	{
		StartCoroutine(ChangePosition(startingPosition, true));
	}

	void OnBecameVisible()
	{
		becomeVisible = true;
	}

	void OnBecameInvisible()
	{
		becomeVisible = false;
	}
}
