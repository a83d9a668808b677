/*
 * Fades this object's UI Image alpha down over duration seconds, starting on the first Update,
 * then destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    [SerializeField]
    private float duration;

    private bool _started;

    // Update is called once per frame
    void Update()
    {
        // _started keeps the coroutine from being launched again on later frames.
        if (!_started)
        {
            StartCoroutine("Faded");
            _started = true;
        }
    }

    private IEnumerator Faded()
    {
        yield return null;

        var timer = 0.0f;
        var image = GetComponent<Image>();
        while (timer <= duration)
        {
            timer += Time.deltaTime;
            Color tmp = image.color;
            // Alpha drops linearly; with duration 2, alpha is 0.75 at timer 0.5, and the loop ends
            // once timer passes duration.
            tmp.a = 1 - timer / (duration);
            image.color = tmp;
            yield return null;
        }

        Destroy(gameObject);

        yield return null;
    }
}
