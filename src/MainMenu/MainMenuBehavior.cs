/*
 * Drives the main menu. The first Space press posts MainMenu_Play, plays this object's animation,
 * disables the depth-of-field volume and fades out the menu group, while Escape quits at any time.
 * The other public members open the doors and fade in the two logos. They also fade the screen to
 * black, then fade in the loading group before loading GameScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MainMenu
{

    public class MainMenuBehavior : MonoBehaviour
    {
        public Image fadeOutPanel;
        public SpriteRenderer valvoRaLogoSprite;
        public SpriteRenderer dranerelLogoSprite;
        public Animation doors;
        public CanvasGroup fadeOutOnPlayGroup;
        public CanvasGroup loadingGroup;

        public Volume depthOfFieldVolume;

        private bool _playing = false;

        private void Update()
        {
            // _playing limits the play sequence to the first Space press; later presses do
            // nothing.
            if (!_playing && Input.GetKeyDown(KeyCode.Space))
            {
                AkSoundEngine.PostEvent("MainMenu_Play", gameObject);
                GetComponent<Animation>().Play();
                depthOfFieldVolume.enabled = false;
                // Started by name, so the string must match PlayFadeOut.
                StartCoroutine("PlayFadeOut");
                _playing = true;
            }
            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        public IEnumerator PlayFadeOut()
        {
            float alpha = 1;
            // Alpha falls by one per second, so the fade takes about a second and stops once alpha
            // drops below zero.
            while (alpha >= 0)
            {
                alpha -= Time.deltaTime;
                fadeOutOnPlayGroup.alpha = alpha;
                yield return null;
            }
        }

        public void OpenDoors()
        {
            AkSoundEngine.PostEvent("Door_Open", gameObject);
            doors.Play();
        }

        public IEnumerator DranerelLogoFadeIn()
        {
            AkSoundEngine.PostEvent("Woosh", gameObject);
            float alpha = 0;
            // Alpha rises by one per second, so the logo is fully visible after about a second.
            // The last value can overshoot 1 slightly.
            while (alpha < 1)
            {
                alpha += Time.deltaTime;
                dranerelLogoSprite.color = new Color(1, 1, 1, alpha);
                yield return null;
            }
        }

        public IEnumerator ValvoRaLogoFadeIn()
        {
            AkSoundEngine.PostEvent("Woosh", gameObject);
            float alpha = 0;
            while (alpha < 1)
            {
                alpha += Time.deltaTime;
                valvoRaLogoSprite.color = new Color(1, 1, 1, alpha);
                yield return null;
            }
        }

        public void StartFadeOut()
        {
            // Started by name, so the string must match FadeOut.
            StartCoroutine("FadeOut");
        }
        
        public IEnumerator FadeOut()
        {
            float alpha = 0;
            // First phase: the black panel fades in over about one second.
            while(alpha < 1)
            {
                alpha += Time.deltaTime;
                fadeOutPanel.color = new Color(0f, 0f, 0f, alpha);
                yield return null;
            }

            alpha = 0;
            while (alpha < 1)
            {
                // Doubled speed: the loading group fades in over about half a second.
                alpha += Time.deltaTime * 2f;
                loadingGroup.alpha = alpha;
                yield return null;
            }

            // The scene loads only after both fades have finished.
            SceneManager.LoadScene("GameScene");
        }
    }

}
