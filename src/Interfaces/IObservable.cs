/*
 * Contract for objects observed at a focus position, then released.
 */
using UnityEngine;

namespace Interfaces
{
    public interface IObservable
    {
        void Observe(Vector3 _focusPosition);
        void Release();
    }
}
