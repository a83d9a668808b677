/*
 * A selectable nut that can be used once, if the inventory holds a Wrench. It spawns a wrench copy
 * at the player, moves it onto the nut and plays its animation. Once the animation reaches its
 * Stop state, it removes the gas sound and smoke. Finally it moves the wrench back to the player,
 * then destroys the wrench and this component.
 */
using Common;
using Data;
using Spaceship.Props;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Objects
{
    public class Nut : Selectable
    {
        PlayerData playerData;
        InventoryData inventoryData;

        Transform target;
        [SerializeField] GameObject prefabsWrench;
        [SerializeField] Transform smokeGroup;
        [SerializeField] GameObject sound;
        Animator animator;

        protected override void Start()
        {
            base.Start();

            // Shared player and inventory data come from the Toolbox singleton.
            playerData = Singleton<Toolbox>.Instance.Get<PlayerData>();
            inventoryData = Singleton<Toolbox>.Instance.Get<InventoryData>();

            isUsed = false;
        }

        bool isUsed;
        public void UseNut()
        {
            // isUsed blocks a second use while the sequence runs and afterwards.
            if (!isUsed &&  inventoryData.CheckItem("Wrench"))
            {
                isUsed = true;
                // An empty label leaves the nut with no prompt text.
                selectableData.label = "";
                target = Instantiate(prefabsWrench).transform;
                target.position = playerData.Player.transform.position;
                // The copy loses its Wrench component, so only the visual and its animator remain.
                Destroy(target.GetComponent<Wrench>());
                animator = target.GetComponentInChildren<Animator>();
                StartCoroutine(UseObject());
            }   
        }

        GameObject wrenchObj;
        float size;
        IEnumerator UseObject()
        {
            float timer = 0.0f;
            while(timer < 1.0f)
            {
                // Each frame blends from the current pose toward the nut with a growing weight, so
                // the motion eases out. The last weight is below 1, so the wrench ends near the
                // nut rather than exactly on it.
                target.rotation = Quaternion.Euler(Vector3.Lerp(target.rotation.eulerAngles ,transform.rotation.eulerAngles, timer));
                target.position = Vector3.Lerp(target.position, transform.position, timer);
                timer += Time.deltaTime;
                yield return null;
            }

            animator.SetBool("Play", true);
            if (animator)
                AkSoundEngine.PostEvent("Wrench", gameObject);
            // Waits frame by frame until layer 0 of the animator is in a state named Stop.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Stop"))
                yield return null;
            Destroy(sound);
            // Stops the Gas event after its sound object is removed.
            AkSoundEngine.ExecuteActionOnEvent("Gas", AkActionOnEventType.AkActionOnEventType_Stop);
            Destroy(smokeGroup.gameObject);
            yield return null;
            timer = 0.0f;
            while (timer < 1.0f)
            {
                // The PlayerController is looked up on every frame, so the wrench follows the
                // player if they move.
                target.rotation = Quaternion.Euler(Vector3.Lerp(target.rotation.eulerAngles, FindObjectOfType<PlayerController>().transform.rotation.eulerAngles, timer));
                target.position = Vector3.Lerp(target.position, FindObjectOfType<PlayerController>().transform.position, timer);
                timer += Time.deltaTime;
                yield return null;
            }

            Destroy(target.gameObject);
            // Destroys only this component; the nut's game object remains.
            Destroy(this);
        }
    }
}
