/*
 * Pairs a serializable title with a value of any type and treats the title as its identity. It
 * converts implicitly to either the value or the title. Equality with another instance or a string
 * compares titles only and ignores values.
 */
using System;
using UnityEngine;

[Serializable]
public struct TitledObject<T> {
    [SerializeField] public string title;
    [SerializeField] public T value;

    public TitledObject(string title, T value) {
        this.title = title;
        this.value = value;
    }

    public static implicit operator T(TitledObject<T> titled) {
        return titled.value;
    }

    public static implicit operator string(TitledObject<T> titled) {
        return titled.title;
    }

    /// <summary>
    /// Two instances with the same title but different values compare equal.
    /// </summary>
    public static bool operator ==(TitledObject<T> a, TitledObject<T> b) {
        return a.title == b.title;
    }

    public static bool operator !=(TitledObject<T> a, TitledObject<T> b) {
        return a.title != b.title;
    }

    public static bool operator ==(TitledObject<T> a, string b) {
        return a.title == b;
    }

    public static bool operator !=(TitledObject<T> a, string b) {
        return a.title != b;
    }

    public override bool Equals(object other) {
        // Any other object type, including null, is unequal.
        if (other is TitledObject<T>) {
            return ((TitledObject<T>)other).title == title;
        } else if (other is string) {
            return (string)other == title;
        }
        return false;
    }
}
