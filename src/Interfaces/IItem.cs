/*
 * An observable object that can also be taken.
 */
namespace Interfaces
{
    public interface IItem : IObservable
    {
        void Take();
    }
}
