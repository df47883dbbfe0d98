/*
 * Scope for an object in a using statement: Object is the wrapped value, and leaving the scope
 * disposes it when it is disposable.
 */
using System;

namespace SelteFen.Konfig;

public sealed class DisposeHelper<T> : IDisposable
{
    public DisposeHelper(T pObject)
    {
        Object = pObject;
    }

    public T Object { get; }

    public void Dispose()
    {
        (Object as IDisposable)?.Dispose();
    }
}
