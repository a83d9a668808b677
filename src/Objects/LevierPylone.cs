/*
 * A lever with three positions that turns a pylon in steps, offering push and pull as its two
 * actions. Start rotates both pivots about z to match the starting position set in the inspector.
 * PushLever and PullLever each move one position toward an end while
 * EnigmeGenerateur.EnigmeIsEnded returns false; MovingLevier then turns the lever 25 degrees and
 * chains MovingLePylone to turn the pylon 10 degrees the same way. Update shows only the actions
 * still possible from the current position.
 */
using System.Collections;
using Spaceship.Props;
using UnityEngine;

namespace Objects
{
    public class LevierPylone : Selectable
    {

        /// <summary>
        /// Moving from one end to the other takes two steps through Middle.
        /// </summary>
        public enum PosLevier
        {
            Pushed,
            Middle,
            Pulled
        }
        
        public GameObject pivotLevier;
        public GameObject pivotPylone;
        public PosLevier currentPos;
        /// <summary>
        /// True only while the pylon turns, and exposed by PyloneIsMoving; the lever's own motion
        /// does not set it.
        /// </summary>
        bool isMoving;

        protected override void Start()
        {
            base.Start();
            // The scene pose is taken as Middle: Pulled adds 25 degrees to the lever and 10 to the
            // pylon, and Pushed subtracts them, matching one step of movement.
            if (currentPos == PosLevier.Pulled)
            {
                // Quaternion and Vector3 are structs, so the edited angles apply only once they
                // are written back to the transform.
                Quaternion quaternion = pivotLevier.transform.rotation;
                Vector3 vecLevier = quaternion.eulerAngles;
                vecLevier.z += 25;
                quaternion.eulerAngles = vecLevier;
                pivotLevier.transform.rotation = quaternion;
                
                Quaternion quaternionPylone = pivotPylone.transform.rotation;
                Vector3 vecPylone = quaternionPylone.eulerAngles;
                vecPylone.z += 10;
                quaternionPylone.eulerAngles = vecPylone;
                pivotPylone.transform.rotation = quaternionPylone;
            }
            else if(currentPos == PosLevier.Pushed)
            {
                Quaternion quaternion = pivotLevier.transform.rotation;
                Vector3 vecLevier = quaternion.eulerAngles;
                vecLevier.z -= 25;
                quaternion.eulerAngles = vecLevier;
                pivotLevier.transform.rotation = quaternion;
                
                Quaternion quaternionPylone = pivotPylone.transform.rotation;
                Vector3 vecPylone = quaternionPylone.eulerAngles;
                vecPylone.z -= 10;
                quaternionPylone.eulerAngles = vecPylone;
                pivotPylone.transform.rotation = quaternionPylone;
            }

            isMoving = false;
            
            // These match the Middle case; Update rewrites them on every frame from currentPos.
            selectableData.label = "Pousser";
            selectableData.spriteScale = 0.5F;
            selectableData.secondLabel = "Tirer";
            selectableData.secondSpriteScale = 0.5F;
        }

        /// <summary>
        /// Turns the pylon 10 degrees about z at 10 degrees per second, about one second in all;
        /// true lowers z and false raises it.
        /// </summary>
        IEnumerator MovingLePylone(bool _turningRight)
        {
            float objectifToAtteindre = 0;
            isMoving = true;
            if (_turningRight == true)
            {
                while (objectifToAtteindre < 10)
                {
                    Quaternion quaternion = pivotPylone.transform.rotation;
                    Vector3 vecLePylone = quaternion.eulerAngles;
                    vecLePylone.z -= Time.deltaTime * 10;
                    // Sums the degrees turned; the last step can overshoot, e.g. from 9.9 with a
                    // 0.2-degree step the pylon ends 10.1 degrees from its start.
                    objectifToAtteindre += Time.deltaTime * 10;
                    quaternion.eulerAngles = vecLePylone;
                    pivotPylone.transform.rotation = quaternion;
                    
                    yield return null;
                }
                // Cleared only at the end, so PyloneIsMoving reports true for the whole pylon
                // turn.
                isMoving = false;

            }
            else
            {
                while (objectifToAtteindre < 10)
                {
                    Quaternion quaternion = pivotPylone.transform.rotation;
                    Vector3 vecLePylone = quaternion.eulerAngles;
                    vecLePylone.z += Time.deltaTime * 10;
                    objectifToAtteindre += Time.deltaTime * 10;
                    quaternion.eulerAngles = vecLePylone;
                    pivotPylone.transform.rotation = quaternion;
                    
                    yield return null;
                }
                isMoving = false;
            }

            // Unity treats a yielded bool like null, so this only waits one more frame.
            yield return true;
        }

        /// <summary>
        /// Turns the lever 25 degrees about z at 20 degrees per second, about 1.25 seconds, with
        /// pushing lowering z; only then does the pylon start turning in the same direction.
        /// </summary>
        IEnumerator MovingLevier(bool _push)
        {
            float objectifToAtteindre = 0;
            if (_push == true)
            {
                while (objectifToAtteindre < 25)
                {
                    Quaternion quaternion = pivotLevier.transform.rotation;
                    Vector3 vecLevier = quaternion.eulerAngles;
                    vecLevier.z -= Time.deltaTime * 20;
                    objectifToAtteindre += Time.deltaTime * 20;
                    quaternion.eulerAngles = vecLevier;
                    pivotLevier.transform.rotation = quaternion;
                    
                    yield return null;
                }
                StartCoroutine(MovingLePylone(true));
            }
            else
            {
                while (objectifToAtteindre < 25)
                {
                    Quaternion quaternion = pivotLevier.transform.rotation;
                    Vector3 vecLevier = quaternion.eulerAngles;
                    vecLevier.z += Time.deltaTime * 20;
                    objectifToAtteindre += Time.deltaTime * 20;
                    quaternion.eulerAngles = vecLevier;
                    pivotLevier.transform.rotation = quaternion;
                    
                    yield return null;
                }
                StartCoroutine(MovingLePylone(false));
            }
            
            yield return true;
        }
        
        public bool PyloneIsMoving()
        {
            return isMoving;
        }
        
        public void PushLever()
        {
            // Posted on every call, even when the lever is already Pushed or the puzzle has ended
            // and nothing moves.
            AkSoundEngine.PostEvent("BigLever", gameObject);
            if (currentPos != PosLevier.Pushed && !FindObjectOfType<EnigmeGenerateur>().EnigmeIsEnded())
            {
                // One step per push: Pulled becomes Middle, and Middle becomes Pushed.
                if (currentPos == PosLevier.Pulled)
                {
                    currentPos = PosLevier.Middle;
                }
                else
                {
                    currentPos = PosLevier.Pushed;
                }
                StartCoroutine(MovingLevier(true));
            }
        }
        
        public void PullLever()
        {
            AkSoundEngine.PostEvent("BigLever", gameObject);
            if (currentPos != PosLevier.Pulled && !FindObjectOfType<EnigmeGenerateur>().EnigmeIsEnded())
            {
                // One step per pull: Pushed becomes Middle, and Middle becomes Pulled.
                if (currentPos == PosLevier.Pushed)
                {
                    currentPos = PosLevier.Middle;
                }
                else
                {
                    currentPos = PosLevier.Pulled;
                }
                StartCoroutine(MovingLevier(false));
            }
        }
        
        
        private void Update()
        {
            base.Update();
            
            // At an end only the action leading back is offered; in Middle both are offered.
            if (currentPos == PosLevier.Pulled)
            {
                selectableData.label = "Pousser";
                selectableData.spriteScale = 0.5F;
                selectableData.secondLabel = "";
                // An empty label with sprite scale 0 marks the action that is not available from
                // Pulled.
                selectableData.secondSpriteScale = 0F;

            }
            else if (currentPos == PosLevier.Pushed)
            {
                selectableData.label = "";
                selectableData.spriteScale = 0F;
                selectableData.secondLabel = "Tirer";
                selectableData.secondSpriteScale = 0.5F;
            }
            else
            {
                selectableData.label = "Pousser";
                selectableData.spriteScale = 0.5F;
                selectableData.secondLabel = "Tirer";
                selectableData.secondSpriteScale = 0.5F;
            }
        }
        
    }
}
