/*
 * Reports pylon contact to the generator puzzle. Any collider entering this trigger adds one
 * aligned pylon, shows two electric particle objects and plays a connect sound. Leaving the
 * trigger undoes the count and hides the particles.
 */
using UnityEngine;

public class PyloneFixe : MonoBehaviour
{
    public GameObject ParticleElecGO;
    public GameObject ParticleElecGO2;

    private void OnTriggerEnter(Collider other)
    {
        FindObjectOfType<EnigmeGenerateur>().PylonesAlignés(true);
        ParticleElecGO.SetActive(true);
        ParticleElecGO2.SetActive(true);
        AkSoundEngine.PostEvent("PyloneConnect", this.gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        FindObjectOfType<EnigmeGenerateur>().PylonesAlignés(false);
        ParticleElecGO.SetActive(false);
        ParticleElecGO2.SetActive(false);
    }
}
