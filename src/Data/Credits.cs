/*
 * Runs the end-of-game credits sequence. BeginCredits disables the listed objects and fades in the
 * image on the player's credits canvas over about one second. StartCredits then enables motion
 * blur, triggers the player animator, sets GameData.inCredits and activates every CreditsUI,
 * handing each this instance. EndCredits raises the image alpha from zero again, then destroys the
 * Toolbox and loads MenuScene asynchronously. The coroutines are started by name, so their method
 * names must match those strings.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Data
{
    public class Credits : MonoBehaviour
    {
        public GameObject[] objectsToDisable = {};
        public Volume sceneSettings;

        private static readonly int CreditsTrigger = Animator.StringToHash("credits");

        private void StartCredits()
        {
            MotionBlur blur;
            // MotionBlur is only switched on if the volume profile already holds that override.
            if (sceneSettings.profile.TryGet(out blur))
                blur.active = true;

            Animator playerAnimator;
            if(Singleton<Toolbox>.Instance.Get<PlayerData>().Player.TryGetComponent(out playerAnimator)) 
            {
                playerAnimator.enabled = true;
                playerAnimator.SetTrigger(CreditsTrigger);
            }
            

            Singleton<Toolbox>.Instance.Get<GameData>().inCredits = true;
            // FindObjectsOfTypeAll also returns inactive objects, which is what lets hidden
            // credits UIs be found and switched on here.
            foreach(CreditsUI thisCredit in Resources.FindObjectsOfTypeAll<CreditsUI>()) {
                thisCredit.gameObject.SetActive(true);
                thisCredit.Credits = this;
            }
        }

        public IEnumerator StartCreditsCoroutine() // IEnumerator To Make Video Credits Transition (In)
        {
            PlayerData playerData = Singleton<Toolbox>.Instance.Get<PlayerData>();
            playerData.Player.creditsCanvas.gameObject.SetActive(true);

            Image image = playerData.Player.creditsCanvas.GetComponentInChildren<Image>();
            float timer = 0f;
            // Alpha is set to the elapsed time, so the fade takes about one second; the last frame
            // can push alpha slightly past 1.
            while (timer < 1f)
            {
                timer += Time.deltaTime;
                Color newColor = image.color;
                newColor.a = timer;
                image.color = newColor;

                yield return null;
            }
            StartCredits();
        }

        public IEnumerator EndCreditsCoroutine() // IEnumerator To Make Video Credits Transition (Out)
        {
            PlayerData playerData = Singleton<Toolbox>.Instance.Get<PlayerData>();

            Image image = playerData.Player.creditsCanvas.GetComponentInChildren<Image>();
            float timer = 0f;
            while (timer < 1f)
            {
                timer += Time.deltaTime;
                Color newColor = image.color;
                newColor.a = timer;
                image.color = newColor;

                yield return null;
            }
            StartCoroutine("StartMenuCoroutine");
        }

        public IEnumerator StartMenuCoroutine()
        {
            // Every manager is a child of the Toolbox, so this discards all of them before the
            // menu scene loads.
            Destroy(Singleton<Toolbox>.Instance.gameObject);
            yield return SceneManager.LoadSceneAsync("MenuScene");
        }

        public void BeginCredits()
        {
            foreach(GameObject toDisable in objectsToDisable)
            {
                toDisable.SetActive(false);
            }

            StartCoroutine("StartCreditsCoroutine");
        }

        public void EndCredits(){
            StartCoroutine("EndCreditsCoroutine");
        }
    }
}
