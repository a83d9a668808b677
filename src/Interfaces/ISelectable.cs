/*
 * Contract for selectable objects, exposing a single Shine call.
 */
namespace Interfaces
{
    public interface ISelectable
    {
        void Shine();
    }
}
