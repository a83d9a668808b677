/*
 * Maps the sign and number sprites onto the materials of this object's first two children. Start
 * passes the flashlight's spot angle and range to those materials once. Each frame, Update sends
 * them the flashlight's position and a direction. The direction is zero whenever the SwitchLight
 * reports its lights on or the flashlight object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PuzzleE

{
    public class RevealLight : Indice
    {
        private GameObject signObject;
        private GameObject numberObject;
        private Light flashLight;
        public Transform lightObject;
        public SwitchLight switchLight;
        void Start()
        {
            signObject = transform.GetChild(0).gameObject;
            numberObject = transform.GetChild(1).gameObject;
            flashLight = lightObject.GetComponent<Light>();


            // Child 0 is treated as the sign and child 1 as the number, and index i in materials
            // pairs with index i in textures in the loop below.
            materials[0] = signObject.GetComponent<MeshRenderer>().material;
            materials[1] = numberObject.GetComponent<MeshRenderer>().material;
            textures[0] = Resources.Load<Sprite>("Sprites/" + sign).texture;
            textures[1] = Resources.Load<Sprite>("Sprites/" + number).texture;

            // The spot angle and range are copied only here, so later changes to the flashlight's
            // angle or range do not reach these materials.
            for(int i = 0; i < materials.Length; i++)
            {
                materials[i].SetTexture("_MainTex", textures[i]);
                materials[i].SetFloat("_SpotAngle", flashLight.spotAngle);
                materials[i].SetFloat("_Range", flashLight.range);
            }
        }

        Material[] materials = new Material[2];
        Texture2D[] textures = new Texture2D[2];
        void Update()
        {
            foreach (Material material in materials)
            {
                material.SetVector("_LightPos", lightObject.position);
                // The flashlight's forward vector is sent only when lightOn is false and the light
                // object is active; every other case sends Vector3.zero.
                material.SetVector("_LightDir", !switchLight.lightOn ? (lightObject.gameObject.activeSelf ? (lightObject.forward) : (Vector3.zero)) : (Vector3.zero));
            }            
        }
    }
}
