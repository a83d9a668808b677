/*
 * Runs a scripted tutorial as a list of steps, each pairing an on-screen message with a check that
 * reports completion. Update polls the current step's check every frame. When the check returns
 * true, Update resets a shared timer, advances the step and starts a fade that swaps in the next
 * message. After the last step, the next frame destroys this GameObject. Several checks read the
 * player and inventory data kept in the Toolbox singleton, and some of them make scene objects
 * blink while they wait.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using Outline;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class Tutorial : MonoBehaviour
    {
        /// <summary>
        /// Scene objects that steps 3, 5 and 8 check against by identity.
        /// </summary>
        [SerializeField] private GameObject mug;
        [SerializeField] private GameObject usb;
        [SerializeField] private GameObject porteBoitier;


        /// <summary>
        /// Holds a message and a check that Update calls once per frame while this step is current.
        /// </summary>
        public struct Step
        {
            public readonly string text;
            public readonly Function function;

            /// <summary>
            /// Returns true once the player has done what the step asks. Running it may change
            /// state, such as the timer or outline blinking.
            /// </summary>
            public delegate bool Function();

            public Step(string _text, Function _function)
            {
                text = _text;
                function = _function;
            }
        }

        private bool ended;
        private List<Step> listStep;
        private int currentStep;
        /// <summary>
        /// The first and last checks use this timer to measure how long their step has been shown.
        /// Update resets it to zero whenever a step completes.
        /// </summary>
        private float timer;

        private Text text;
        private void Start()
        {
            ended = false;
            listStep = ListStep();
            currentStep = 0;
            timer = 0f;

            // The Text must be on this same GameObject, and TextFade also expects a CanvasGroup
            // beside it.
            text = GetComponent<Text>();
            // The first message appears with no fade.
            text.text = listStep[currentStep].text;
        }

        private void Update()
        {
            // The ended flag is set one frame and the object is destroyed the next, so no check
            // runs after the last one.
            if (ended)
            {
                Ended();
                return;
            }

            Skip();

            // Only the current step's check runs, so conditions met early for later steps are not
            // remembered. Step 6, for example, passes on any click made after it appears.
            if (listStep[currentStep].function())
            {
                timer = 0f;
                currentStep++;

                // Every step except the last gets a fade to the next message.
                if (currentStep < listStep.Count)
                {
                    StartCoroutine(nameof(TextFade));
                    return;
                }

                ended = true;
            }
        }

        /// <summary>
        /// Fades the message out over about half a second (alpha drops by 2 per second) and swaps
        /// in the current step's text. It then fades back in over about half a second.
        /// </summary>
        private IEnumerator TextFade()
        {
            CanvasGroup canvasGroup = text.GetComponent<CanvasGroup>();

            // This local variable hides the step timer field, so fading does not disturb the
            // timing checks.
            float timer = 0f;

            while (timer < 1f)
            {
                timer += 2f * Time.deltaTime;
                canvasGroup.alpha = 1f - timer;
                yield return null;
            }

            // Runs after the step has advanced, so it shows the new step's message while the text
            // is invisible.
            text.text = listStep[currentStep].text;

            while (timer >= 0f)
            {
                timer -= 2f * Time.deltaTime;
                canvasGroup.alpha = 1f - timer;
                yield return null;
            }
        }

        /// <summary>
        /// Builds the nine steps in the order they must be completed.
        /// </summary>
        private List<Step> ListStep()
        {
            List<Step> list = new List<Step>();

            list.Add(new Step("<color=yellow>Z</color> pour avancer - <color=yellow>S</color> pour reculer - <color=yellow>Q</color> ou <color=yellow>D</color> pour aller à gauche ou droite", delegate
            {
                // Counts up from the moment the tutorial starts. A movement key press only counts
                // once at least 5 seconds have passed, so presses in the first 5 seconds are
                // ignored.
                timer += Time.deltaTime;
                if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
                {
                    if (timer >= 5f)
                    {
                        return true;
                    }
                }
                return false;
            }));

            
            list.Add(new Step("<color=yellow>Maj</color> pour courir", delegate
            {
                // Shift and a movement key have to be held in the same frame.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
                    {
                        return true;
                    }
                }
                return false;
            }));

            
            list.Add(new Step("Allez vers l'objet mis en évidence et faîtes <color=yellow>Clic Gauche</color> dessus", delegate
            {
                // The mug is set to blink on every frame until it becomes the player's current
                // observable object.
                mug.GetComponent<OutlineTutorial>().blinking = true;
                if (Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentObservable && Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentObservable.gameObject == mug)
                {
                    mug.GetComponent<OutlineTutorial>().blinking = false;
                    return true;
                }
                return false;
            }));

            
            list.Add(new Step("C'est un <color=green>objet observable</color>, vous pouvez le tourner avec la <color=yellow>souris</color>\net le reposer avec <color=yellow>Clic Gauche</color>", delegate
            {
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    return true;
                }
                return false;
            }));

            
            list.Add(new Step("Ramassez l'objet mis en évidence avec <color=yellow>Clic Gauche</color>", delegate
            {
                // This step is skipped if the USB object no longer exists, which Unity's
                // destroyed-object check reports as false, or if the inventory already holds
                // "USB".
                if (!usb || Singleton<Toolbox>.Instance.Get<InventoryData>().CheckItem("USB"))
                {
                    return true;
                }

                usb.GetComponent<OutlineTutorial>().blinking = true;
                if (Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentObservable && Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentObservable.gameObject == usb)
                {
                    usb.GetComponent<OutlineTutorial>().blinking = false;
                    return true;
                }
                return false;
            }));

            
            list.Add(new Step("Certains objets peuvent être mis dans l'<color=cyan>inventaire</color> avec <color=yellow>Clic Gauche</color>", delegate
            {
                if (Singleton<Toolbox>.Instance.Get<InventoryData>().CheckItem("USB"))
                {
                    return true;
                }
                // Any left or right click also passes this step, even if nothing was added to the
                // inventory.
                if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
                {
                    return true;
                }

                return false;
            }));

            
            list.Add(new Step("Pour afficher l'inventaire, maintenez <color=yellow>Tab</color>", delegate
            {
                // Passes when Tab is released, so the player has to press it and let go.
                if (Input.GetKeyUp(KeyCode.Tab))
                {
                    return true;
                }
                return false;
            }));

            
            list.Add(new Step("Trouvez et ouvrez le boîtier électrique avec <color=yellow>Clic Gauche</color>", delegate
            {
                // Needs the box door to be the current selectable in the same frame as a left
                // click.
                if (Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentSelectable && Singleton<Toolbox>.Instance.Get<PlayerData>().CurrentSelectable.gameObject == porteBoitier && Input.GetKeyDown(KeyCode.Mouse0))
                {
                    return true;
                }
                return false;
            }));
            

            list.Add(new Step("Des indices sont dispersés dans la salle pour résoudre l'énigme et sortir de celle-ci", delegate
            {
                // This message stays up for 10 seconds, counted from when the step started, and
                // then the tutorial ends.
                timer += Time.deltaTime;
                if (timer >= 10f)
                {
                    return true;
                }

                return false;
            }));
            return list;
        }

        private void Skip()
        {

        }

        /// <summary>
        /// Removes the whole tutorial object, its text included.
        /// </summary>
        private void Ended()
        {
            Destroy(gameObject);
        }
    }
}
