/*
 * Five-wire variant: Solution holds one flag per wire and has WireCount entries.
 */
namespace Puzzle
{
    public class WiresPuzzle : Puzzle
    {
        public const int WireCount = 5;

        public static readonly bool[] Solution = {false, true, true, true, false};
    }
}
