/*
 * Contract for objects that can be grabbed and later released.
 */
namespace Interfaces
{
    public interface IGrabbable
    {
        void Grab();
        void Release();
    }
}
