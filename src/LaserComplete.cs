/*
 * Each frame, checks the LaserReceiver components under its direct children. The first time all of
 * them report complete, it posts the puzzle sound and marks the laser puzzle solved in GameData.
 */
using Data;
using UnityEngine;
using UnityEngine.Serialization;

public class LaserComplete : MonoBehaviour
{
    [SerializeField]
    private bool complete;

    private bool soundOn;

    // Start is called before the first frame update
    void Start()
    {
        complete = false;
        soundOn = false;
    }

    // Update is called once per frame
    void Update()
    {
        CheckLaserReceiver();
    }

    public void CheckLaserReceiver()
    {
        bool allComplete = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only the first receiver under each direct child is checked; children without one do
            // not block completion, so with no receivers at all the set counts as complete.
            if (transform.GetChild(i).GetComponentInChildren<LaserReceiver>())
            {
                if (!transform.GetChild(i).GetComponentInChildren<LaserReceiver>().GetComplete())
                {
                    allComplete = false;
                }
            }
        }

        complete = allComplete;

        // soundOn latches, so the sound and CompletePuzzle fire once, while complete itself is
        // recomputed every frame.
        if (complete && soundOn == false)
        {
            soundOn = true;
            AkSoundEngine.PostEvent("EnigmeGene", gameObject);
            Toolbox.Instance.Get<GameData>().CompletePuzzle<Puzzle.LaserPuzzle>();
        }
    }

    public bool IsCompleted()
    {
        return complete;
    }
}
