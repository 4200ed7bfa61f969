/*
 * Contract with callbacks for creation and destruction at a world position.
 */
using UnityEngine;

public interface ITypeIndexData
{
    void Create(Vector3 Position);
    void Destroyed(Vector3 Position, ref TypeIndexData TID);
}
