using System;
using UnityEngine;

/// <summary>
/// A value that raises OnChange on every set, so listeners see each change.
/// </summary>
[Serializable]
public struct Observable<T>
{
    [SerializeField] private T value;
    public Action<T> OnChange;

    public T Value
    {
        get => value;
        set
        {
            this.value = value;
            OnChange?.Invoke(value);
        }
    }

    public static implicit operator T(Observable<T> observable) => observable.value;
}
