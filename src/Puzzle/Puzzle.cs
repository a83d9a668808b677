/*
 * Base for puzzles. Complete marks the puzzle done at most once, so CompleteEvent fires once and
 * later calls do nothing, and completed can only be set through Complete.
 */
using System;

namespace Puzzle
{
    public abstract class Puzzle
    {
        public enum Type
        {
            Wires,
            SecondWires,
            Generator,
            Zodiac,
            Laser
        }

        public event PuzzleCompleteEvent CompleteEvent;

        public bool completed { get; private set; }
        
        public void Complete()
        {
            if (completed) return;

            completed = true;
            CompleteEvent?.Invoke();
        }
        
        public delegate void PuzzleCompleteEvent();
    }
}
