/*
 * Holds a sign and a number; Machine.Awake sets both and numbers from 1.
 */
using UnityEngine;

namespace PuzzleE
{
    public class Indice : MonoBehaviour
    {
        public Signs sign;
        public int number;
    }
}
