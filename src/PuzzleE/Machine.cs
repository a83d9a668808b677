/*
 * Sets up and judges a puzzle of matching pieces to slots. Awake gives each piece index a unique
 * shuffled sign and a random form, spawns a machine slot of that form, gives the piece and its
 * cistern slot matching meshes, and links them to the hint. Piece 0 starts seated in machine slot
 * 0, so the counter begins at 1. CheckSolution completes ZodiacPuzzle once 12 pieces are placed
 * and every slot's piece has that slot's sign and form.
 */
using System;
using System.Linq;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.VFX;
using Random = UnityEngine.Random;

namespace PuzzleE
{
    public class Machine : MonoBehaviour
    {
        public Transform[] prefabsSlots;
        public Transform[] prefabsPieces;
        public Transform[] prefabsSlotsCistern;
        public SlotMachine[] slotsMachine;
        public PieceMachine[] pieces;
        public Indice[] indices;
        public SlotCistern[] slotsCistern;
        public GameObject soundEnd;
        public VisualEffect floatingDust;

        [HideInInspector]
        public string state = "NotStarted";
        [HideInInspector] public int nbPiecesPlaced;
        
        void Awake()
        {
            // This is a Fisher–Yates shuffle. The integer Random.Range excludes its upper bound,
            // so position t swaps with an index from t to the end. The Signs enum needs at least
            // as many values as there are pieces.
            var signs = Enum.GetValues(typeof (Signs)).Cast<Signs>().ToArray();
            for (var t = 0; t < signs.Length; t++)
            {
                var temp = signs[t];
                var randomIndex = Random.Range(t, signs.Length);
                signs[t] = signs[randomIndex];
                signs[randomIndex] = temp;
            }
            var forms = Enum.GetValues(typeof (Forms)).Cast<Forms>().ToArray();
            slotsMachine = new SlotMachine[pieces.Length];
            var parentSlots = transform.GetChild(0);
            for (var i = 0; i < slotsMachine.Length; i++)
            {
                var sign = signs[i];
                // One index selects the form and the slot, piece and cistern prefabs, so those
                // three arrays must follow the order of Forms. Forms may repeat across pieces.
                var index = Random.Range(0, forms.Length);
                var form = forms[index];
                var newSlot = Instantiate(prefabsSlots[index], parentSlots);
                newSlot.gameObject.name = "Slot";
                slotsMachine[i] = newSlot.GetComponent<SlotMachine>();
                pieces[i].gameObject.name = "Piece_" + form.ToString();
                pieces[i].gameObject.GetComponent<MeshFilter>().sharedMesh = prefabsPieces[index].GetComponent<MeshFilter>().sharedMesh;
                pieces[i].transform.position = slotsCistern[i].transform.position+slotsCistern[i].transform.right*0.25f;
                pieces[i].transform.localRotation = Quaternion.Euler(slotsCistern[i].transform.localRotation.eulerAngles.y>90?new Vector3(90,0,90):new Vector3(90,0,-90));
                slotsCistern[i].gameObject.GetComponent<MeshFilter>().sharedMesh = 
                    prefabsSlotsCistern[index].GetComponent<MeshFilter>().sharedMesh;
                pieces[i].slotCistern = slotsCistern[i];
                slotsCistern[i].associatedPiece = pieces[i];
                slotsMachine[i].machine = this;
                slotsMachine[i].sign = sign;
                pieces[i].sign = sign;
                indices[i].sign = sign;
                slotsMachine[i].form = form;
                pieces[i].form = form;
                slotsCistern[i].form = form;
                newSlot.localPosition = new Vector3(0, 0, 0);
                // Slots fan out in 30-degree steps from 15 degrees. Slot 3 sits at 105 degrees,
                // and twelve slots close the circle at 345.
                newSlot.localRotation = Quaternion.Euler(new Vector3(0,15+30*i,0));
                indices[i].number = i+1;
            }

            // Seats piece 0 0.8 units behind slot 0's forward and 0.05 up, clears its cistern link
            // and counts it as placed. Its sign and form already match that slot.
            pieces[0].transform.position = slotsMachine[0].transform.position +
                                        slotsMachine[0].transform.forward * -0.8f +
                                        slotsMachine[0].transform.up * 0.05f;
            pieces[0].transform.rotation = slotsMachine[0].transform.rotation;
            pieces[0].slotMachine = slotsMachine[0];
            pieces[0].slotCistern = null;
            pieces[0].transform.SetParent(slotsMachine[0].transform);
            slotsMachine[0].associatedPiece = pieces[0];
            slotsCistern[0].associatedPiece = null;
            nbPiecesPlaced++;
        }

        private void Update()
        {
            if (state != "Started") return;
            float currentSpawnRate = floatingDust.GetFloat("SpawnRate");
            // Raises the dust spawn rate by 10 per second up to 400 and clamps any overshoot;
            // starting from 20, the ramp takes 38 seconds.
            if (currentSpawnRate < 400)
            {
                floatingDust.SetFloat("SpawnRate",currentSpawnRate + Time.deltaTime*10);
            }
            else if (currentSpawnRate > 400)
            {
                floatingDust.SetFloat("SpawnRate",400);
            }
        }

        public void CheckSolution()
        {
            // soundEnd is switched on when the puzzle is solved, so its active state stops a
            // solved machine from being checked again.
            if (nbPiecesPlaced != 12 || soundEnd.activeSelf)
                return;
            
            if (!slotsMachine.Any(_slot =>
                    _slot.sign != _slot.associatedPiece.sign || _slot.form != _slot.associatedPiece.form))
            {
                Data.Singleton<Data.Toolbox>.Instance.Get<Data.GameData>().CompletePuzzle<Puzzle.ZodiacPuzzle>();
                soundEnd.SetActive(true);
                state = "Clear";
                floatingDust.SetFloat("SpawnRate",20);
            }
        }
        
        public void AddPiece()
        {
            nbPiecesPlaced += 1;
        }

        public void RemovePiece()
        {
            nbPiecesPlaced -= 1;
        }
    }
}
