/*
 * Observe slides the object to a point below and ahead of the camera and marks it held. Once the
 * slide ends, Update pins it there every frame. Release only clears the hand and does not move the
 * object back.
 */
using Data;
using UnityEngine;

public abstract class OldGrabbable : OldObservable
{
	protected override void Update()
	{
		base.Update();
		if (canRelease && playerData.ObjectInHand == this)
		{
			transform.position = mainCamera.transform.position + (mainCamera.transform.forward + new Vector3(0, -0.5f, 0)) * 0.35f;
		}
	}

	public override void Observe(Vector3 _focusPosition)
	{
		StartCoroutine(ChangePosition(mainCamera.transform.position + (mainCamera.transform.forward + new Vector3(0, -0.5f, 0)) * 0.35f));
		playerData.SetObjectInHand(this, true);
	}

	public override void Release()
	{
		playerData.ReleaseObjectInHand();
	}
}
