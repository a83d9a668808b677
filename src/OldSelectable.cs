/*
 * Base for objects that offer named actions. Subclasses register delegates with
 * AddFunctionSelectable, each keyed by method name to an availability flag. Update computes
 * visibility and the outline the same way as the observable base. Shine must be called every frame
 * to keep FunctionsVisibles true, because Update copies the flag and then resets it. UseFunction
 * invokes an action and restarts a one-second timer that keeps actions hidden in the description
 * panel.
 */
using Data;
using System;
using UnityEngine;
using Outline;
using Interfaces;
using System.Collections.Generic;
using System.Linq;

public abstract class OldSelectable : MonoBehaviour , ISelectable
{
	protected GameData gameData;
	protected Camera mainCamera;
	
	Renderer[] outlinedMeshes;
	Outline.Outline[] _outlines;

	public List<SelectableFunction> ListFunctions { get; protected set; }
	public Dictionary<string, bool> DictionaryBoolFunctions { get; private set; }

	protected bool becomeVisible;

	bool tempFunctionsVisibles;
	/// <summary>
	/// Starts at 1 so registered actions can show at once.
	/// </summary>
	[NonSerialized] public float timerFunctionsVisibles = 1f;
	
    public Vector3 offsetName;
    public Vector3 offsetFunctions;
    
    protected Vector3 posLinecast;

    public List<AdditionalSprite> additionalSprites;
    
    [Serializable]
    public class AdditionalSprite
    {
	    public Sprite sprite;
	    public float scale;
	    [HideInInspector]
	    public bool disabled;
    }

    [HideInInspector] public DescriptionSelectable description;

    [HideInInspector] public bool actionPossible;

	public bool IsVisible { get; private set; }

	public bool FunctionsVisibles { get; private set; }

	public virtual void Awake()
	{
		gameData = Toolbox.Instance.Get<GameData>();
		mainCamera = Camera.main;
		
		gameData.AddSelectable(this);

		ListFunctions = new List<SelectableFunction>();
		DictionaryBoolFunctions = new Dictionary<string, bool>();
		
		posLinecast = transform.position;
		
		Debug.LogWarning("The usage of OldSelectable is deprecated, please use Selectable instead.", gameObject);
	}
	
	void Start()
	{
		outlinedMeshes = GetComponents<Renderer>();
		_outlines = new Outline.Outline[outlinedMeshes.Length];
		for (int i = 0; i < outlinedMeshes.Length; i++)
		{
			GameObject obj = outlinedMeshes[i].gameObject;
               
			ref Outline.Outline outline = ref _outlines[i];
			if (!obj.TryGetComponent(out outline))
			{
				outline = obj.AddComponent<Outline.Outline>();
			}
			
			outline.enabled = false;
			outline.color = Color.white;
		}
	}

	protected void AddFunctionSelectable(SelectableFunction _function, bool _bool)
	{
		ListFunctions.Add(_function);
		// Flags are keyed by method name, so two functions with the same method name share one
		// flag and the later call sets it, while ListFunctions keeps both.
		DictionaryBoolFunctions[_function.Method.Name] = _bool;
	}

	public void UseFunction(int _index)
	{
		ListFunctions[_index].Invoke();
		// Resetting the timer hides actions in the description for about one second, since they
		// show only once it reaches 1.
		timerFunctionsVisibles = 0;
	}
    
    public virtual void Update()
    {
	    if (timerFunctionsVisibles < 1)
	    {
		    timerFunctionsVisibles += Time.deltaTime;
	    }

	    // Copies the Shine calls made since the last Update, then resets the flag, so
	    // FunctionsVisibles stays true only while Shine keeps being called.
	    FunctionsVisibles = tempFunctionsVisibles;
	    tempFunctionsVisibles = false;

	    float distanceFromCamera = Vector3.Distance(transform.position, mainCamera.transform.position);
	    float fadeEdge = gameData.maximumObjectsDistance + 0.5f - 2;
	    
	    posLinecast = transform.position;
	    
	    bool outlineVisible;
	    // Uses the same rule as the observable base: on screen and the first hit from the camera
	    // is this object's collider.
	    if (becomeVisible && Physics.Linecast(mainCamera.transform.position, posLinecast, out RaycastHit hit))
	    {
		    IsVisible = hit.collider.gameObject == gameObject;
		    outlineVisible = distanceFromCamera <= gameData.maximumObjectsDistance + 0.5f && IsVisible;
	    }
	    else
	    {
		    outlineVisible = IsVisible = false;
	    }
		
	    foreach (Outline.Outline outline in _outlines)
	    {
		    outline.alpha = 1f - Mathf.Clamp((distanceFromCamera - fadeEdge) / 2f, 0f, 1f);
		    outline.enabled = outlineVisible;
	    }
	    
	    // True if any registered function is flagged available; false when none are registered.
	    actionPossible = DictionaryBoolFunctions.Values.Any(_functionPossible => _functionPossible);
    }

    public void Shine()
    {
	    tempFunctionsVisibles = true;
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
