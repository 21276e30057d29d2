/*
 * Defines a plain class with no base type and no state, created through an empty public
 * constructor.
 */
using UnityEngine;

public class BindingPubliGenera {
    public BindingPubliGenera()
    {
    }
}
