/*
 * Holds a three-entry Solution array, one flag per wire, matching WireCount.
 */
namespace Puzzle
{
    public class SecondWiresPuzzle : Puzzle
    {
        public const int WireCount = 3;

        public static readonly bool[] Solution = {false, true, false};
        
    }
}
