/*
 * Lets the player pick up an item. Take runs a short coroutine that lerps the object toward a
 * point below the camera, records it in the inventory by instance id and type name, then destroys
 * it.
 */
using Data;
using Interfaces;
using System.Collections;
using UnityEngine;

public abstract class OldItem : OldObservable, IItem
{
	private InventoryData inventoryData;
	
	private Vector3 takingPosition;
	public Vector3 offsetName;


	// Registered on Awake, as OldSelectable does, so UI.Start finds every item.
	protected override void Awake()
	{
		base.Awake();
		gameData.AddItem(this);
	}

	protected override void Start()
	{
		inventoryData = Toolbox.Instance.Get<InventoryData>();
		// Set before base.Start so the outlines created there take cyan rather than the base
		// white.
		colorOutline = Color.cyan;

		base.Start();
	}
	
	IEnumerator Stock()
	{
		takingPosition = transform.position;
		float timer = 0;
		while (timer < 1)
		{
			transform.position = Vector3.Lerp(takingPosition, mainCamera.transform.position - new Vector3(0, 0.5f, 0), timer);
			
			// The factor of 5 makes the lerp finish in about 0.2 seconds.
			timer += Time.deltaTime*5;
			
			yield return null;
		}

		inventoryData.AddItem(gameObject.GetInstanceID(), GetType().Name);

		Destroy(gameObject);
	}

	public virtual void Take()
	{
		StartCoroutine(Stock());
	}
}
