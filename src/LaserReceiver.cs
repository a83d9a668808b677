/*
 * Target of a laser puzzle. It starts incomplete with a red emissive colour, turns complete and
 * green when LaserEmitter calls IsCompleted, and posts a sound once. LaserComplete reads its state
 * through GetComplete.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LaserReceiver : MonoBehaviour
{
    [SerializeField]
    private bool complete;

    private Material _material;

    private bool soundOn;

    // Start is called before the first frame update
    void Start()
    {
        complete = false;
        // Renderer.material gives this renderer its own material instance, so colour changes do
        // not reach other objects sharing the asset.
        _material = GetComponent<Renderer>().material;

        if (_material == null)
        {
            Debug.LogError("Receiver Material NULL");
            return;
        }

        setColor();
        soundOn = false;
    }

    private void Update()
    {
        // soundOn makes the sound play only on the first frame after completion.
        if (complete && soundOn == false)
        {
            soundOn = true;
            AkSoundEngine.PostEvent("LaserOn", gameObject);
        }
    }

    void setColor()
    {
        if (complete)
            _material.SetColor("_EmissiveColor", new Color(0, 100, 0, 255));
        else
            _material.SetColor("_EmissiveColor", new Color(200, 0, 0, 255));
    }

    /// <summary>
    /// Only Start sets complete back to false, so once called, completion stays.
    /// </summary>
    public void IsCompleted()
    {
        complete = true;
        setColor();
    }

    public bool GetComplete()
    {
        return complete;
    }
}
