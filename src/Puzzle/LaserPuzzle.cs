/*
 * Adds nothing to Puzzle beyond a separate type for completion.
 */
using UnityEngine;

namespace Puzzle
{
    public class LaserPuzzle : Puzzle
    {
        
    }
}
