/*
 * Runs the generator puzzle, which has a wheel mode and a completion check. In wheel mode, Q and D
 * turn an arch and its steering wheel. UseWheel enters this mode by swapping to the wheel camera
 * and disabling the player and its controllers, and Escape, S or Space in Update restore them.
 * Pylon triggers call PylonesAlignés to raise or lower a counter. When the counter reaches three
 * while no lever-driven pylon is moving, the puzzle is marked complete once and its prompts are
 * hidden.
 */
using Objects;
using System.Linq;
using UnityEngine;
using Data;
using Puzzle;
using UnityEngine.Rendering.HighDefinition;

public class EnigmeGenerateur : MonoBehaviour
{
    bool usingWheel;
    public GameObject pivotArche;
    public GameObject pivotWheel;
    public Camera mainCam;
    public Camera wheelCam;
    /// <summary>
    /// Count of pylons currently in contact, changed only by PylonesAlignés; completion needs
    /// exactly 3.
    /// </summary>
    int nbPylonesAlignes;
    bool enigmeENDED;
    public GameObject canvas;
    public GameObject player;
    public GameObject flecheQD;
    public GameObject SoundGene;
    void Start()
    {
        usingWheel = false;
        nbPylonesAlignes = 0;
        enigmeENDED = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (usingWheel)
        {
            flecheQD.SetActive(true);
            Quaternion rotArche = pivotArche.transform.rotation;
            Vector3 eulArche = rotArche.eulerAngles;
            Quaternion rotWheel = pivotWheel.transform.rotation;
            Vector3 eulWheel = rotWheel.eulerAngles;
            if (!enigmeENDED)
            {
                if (Input.GetKey(KeyCode.Q))
                {
                    // Euler z reads back in 0–360, so the arch's range of −45° to 45° shows as
                    // above 315 or up to 46. Q lowers the angle while it is inside that range.
                    if (eulArche.z > 315 || eulArche.z <= 46)
                    {

                        // The arch turns at 20° per second and the wheel at 100°, so the wheel
                        // spins five times faster.
                        eulArche.z -= Time.deltaTime * 20f;
                        rotArche.eulerAngles = eulArche;
                        pivotArche.transform.rotation = rotArche;
                        eulWheel.z -= Time.deltaTime * 100f;
                        rotWheel.eulerAngles = eulWheel;
                        pivotWheel.transform.rotation = rotWheel;
                    }
                }

                if (Input.GetKey(KeyCode.D))
                {
                    if (eulArche.z < 45 || eulArche.z >= 314)
                    {

                        eulArche.z += Time.deltaTime * 20f;
                        rotArche.eulerAngles = eulArche;
                        pivotArche.transform.rotation = rotArche;
                        eulWheel.z += Time.deltaTime * 100f;
                        rotWheel.eulerAngles = eulWheel;
                        pivotWheel.transform.rotation = rotWheel;
                    }
                }
                // Movement sounds start on key down and stop on key up, so holding a key plays one
                // continuous loop.
                if (Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.D))
                {
                    AkSoundEngine.PostEvent("ArkMoveStop", this.gameObject);
                    AkSoundEngine.PostEvent("VolantStop", this.gameObject);
                }
                if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.D))
                {
                    AkSoundEngine.PostEvent("ArkMove", this.gameObject);
                    AkSoundEngine.PostEvent("Volant", this.gameObject);
                }
            }
            else
            {
                // After completion these stop events are posted every frame in wheel mode,
                // silencing any loop still running.
                AkSoundEngine.PostEvent("ArkMoveStop", this.gameObject);
                AkSoundEngine.PostEvent("VolantStop", this.gameObject);
            }
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.Space))
            {
                player.SetActive(true);
                mainCam.enabled = true;
                wheelCam.enabled = false;
                usingWheel = false;
                FindObjectOfType<Objects.VolantSalleMachine>().enabled = true;
                FindObjectOfType<PlayerController>().enabled = true;
                FindObjectOfType<CameraController>().enabled = true;
                canvas.SetActive(true);
                // The completion sound and the hiding of the prompt and arrow wait until the
                // player leaves wheel mode.
                if (enigmeENDED)
                {
                    AkSoundEngine.PostEvent("EnigmeGene", this.gameObject);
                    this.transform.Find("Canvas").gameObject.SetActive(false);
                    flecheQD.SetActive(false);
                    
                }
            }

            // arkBlocked carries the previous frame's state, so BlockArk plays once on reaching a
            // limit rather than every frame.
            bool wasBlocked = arkBlocked;
            arkBlocked = false;

            // Overshoot is snapped back to the limit. At z 44.9 with a 0.02 s frame, D adds 0.4 to
            // reach 45.3, which is set to 45 and blocks. The D check then fails because 45 is not
            // below 45.
            if (eulArche.z > 45 && eulArche.z < 46)
            {
                eulArche.z = 45;
                rotArche.eulerAngles = eulArche;
                pivotArche.transform.rotation = rotArche;
                arkBlocked = true;
            }
            if (eulArche.z < 315 && eulArche.z > 314)
            {
                eulArche.z = 315;
                rotArche.eulerAngles = eulArche;
                pivotArche.transform.rotation = rotArche;
                arkBlocked = true;
            }

            if (arkBlocked && !wasBlocked)
            {
                AkSoundEngine.PostEvent("BlockArk", this.gameObject);
            }
        }
        else
        {
            flecheQD.SetActive(false);
        }

        // Checked every frame, in or out of wheel mode; enigmeENDED makes the completion steps run
        // once.
        if(nbPylonesAlignes==3 && !enigmeENDED && !FindObjectOfType<Objects.LevierPylone>().PyloneIsMoving()){
            enigmeENDED = true;
            SoundGene.SetActive(true);
            AkSoundEngine.PostEvent("PylonesConnected", this.gameObject);
            Data.Singleton<Toolbox>.Instance.Get<GameData>().CompletePuzzle<GeneratorPuzzle>();
            // FindObjectsOfTypeAll also returns inactive objects, so lever canvases are reached
            // even when hidden.
            foreach (GameObject obj in Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.name == "Canvas Levier"))
            {
                obj.SetActive(false);
            }

            // GameObject.Find returns only active objects, so an already hidden wheel canvas is
            // skipped.
            if (GameObject.Find("Canvas Volant"))
            {
                GameObject.Find("Canvas Volant").SetActive(false);
            }
        }
    }

    public void UseWheel(bool _usingWheel)
    {
        // The camera swap and disabling happen whatever _usingWheel is; only the flag follows the
        // argument.
        mainCam.enabled = false;
        wheelCam.enabled = true;
        usingWheel = _usingWheel;
        FindObjectOfType<PlayerController>().enabled = false;
        FindObjectOfType<Objects.VolantSalleMachine>().enabled = false;
        FindObjectOfType<CameraController>().enabled = false;
        canvas.SetActive(false);
        player.SetActive(false);
    }

    public void PylonesAlignés(bool _aligne)
    {
        if (_aligne)
        {
            nbPylonesAlignes++;
        }
        else
        {
            nbPylonesAlignes--;
        }
    }

    public bool EnigmeIsEnded()
    {
        return enigmeENDED;
    }

    public bool isUsingWheel()
    {
        return usingWheel;
    }

    private bool arkBlocked;
}
