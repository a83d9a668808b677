/*
 * Scrolls a group of credits upward at a fixed speed for a set duration in a coroutine, then calls
 * EndCredits on the assigned Credits object.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class CreditsUI : MonoBehaviour
{
    public Credits Credits { get; set; }

    public Transform movingGroup;
    public float movementDuration;
    public float movementSpeed;

    public void StartAnimation()
    {
        // The coroutine is started by name, so this string must match the method name exactly.
        StartCoroutine("AnimationCoroutine");
    }

    private IEnumerator AnimationCoroutine()
    {
        var timer = 0.0f;
        while (timer < movementDuration)
        {
            timer += Time.deltaTime;
            movingGroup.transform.Translate(Vector3.up * (movementSpeed * Time.deltaTime));
            yield return null;
        }

        Credits.EndCredits();
    }
}
