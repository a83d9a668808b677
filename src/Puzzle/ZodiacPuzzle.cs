/*
 * The type that Machine.CheckSolution completes through GameData when every machine slot matches.
 */
using UnityEngine;

namespace Puzzle
{
    public class ZodiacPuzzle : Puzzle
    {

    }
}
