/*
 * Holds a component of type T and returns it on request.
 */
using UnityEngine;

public class InterfaceEntity<T> : MonoBehaviour
{
    public GameObject holder;
    public T interfaceComponent;

    public T GetInterface()
    {
        return interfaceComponent;
    }
}
