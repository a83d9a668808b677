/*
 * Forwards StartAnimation to the first CreditsUI found, inactive ones included, looked up once in
 * Start.
 */
using UnityEngine;

namespace Data 
{
    public class CreditsAnimationHandler: MonoBehaviour
    {
        private CreditsUI _creditsUI;

        private void Start()
        {
            _creditsUI = Resources.FindObjectsOfTypeAll<CreditsUI>()[0];
        }

        public void StartAnimation()
        {
            _creditsUI.StartAnimation();
        }
    }
}
