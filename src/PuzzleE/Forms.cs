/*
 * Shape values for the PuzzleE namespace, Square through Star.
 */
namespace PuzzleE
{
    public enum Forms
    {
        Square,
        Circle,
        Triangle,
        Pentagon,
        Star
    }
}
