/*
 * Adds nothing to Puzzle; it only gives the completion logic its own type.
 */
using UnityEngine;

namespace Puzzle
{
    public class GeneratorPuzzle : Puzzle
    {
    }
}
