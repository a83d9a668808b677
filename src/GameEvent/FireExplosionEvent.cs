/*
 * On trigger, switches on the fire and fog objects and switches off the spark. It then enables the
 * door's DoorOpener component, posts ExplodeFire, shakes the camera through Util.CameraShake and
 * destroys its own object, so it runs once.
 */
using Objects;
using UnityEngine;

namespace GameEvent
{
    public class FireExplosionEvent : GameEvent
    {
        [SerializeField] private GameObject fire;
        [SerializeField] private GameObject fog;
        [SerializeField] private GameObject spark;

        [SerializeField] private Objects.DoorOpener Door;

        protected override void Trigger()
        {
            fire.SetActive(true);
            fog.SetActive(true);
            spark.SetActive(false);
            Door.enabled = true;
            AkSoundEngine.PostEvent("ExplodeFire", gameObject);
            Util.CameraShake.Shake(0.7f, 0.5f, 0.2f, 0.2f);
            Destroy(gameObject);
        }
    }
}
