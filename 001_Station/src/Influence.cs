/*
 * Pairs a value with the component that contributed it; the implicit conversion lets an influence
 * be used directly as its value.
 */
using UnityEngine;

public struct Influence<T>
{
    public MonoBehaviour component;
    public T value;

    public Influence(MonoBehaviour component, T value)
    {
        this.component = component;
        this.value = value;
    }

    public static implicit operator T(Influence<T> influence)
    {
        return influence.value;
    }
}
