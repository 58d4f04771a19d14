/*
 * Item kinds, plus an item contract that is taken under a parent and put down with a velocity.
 */
using UnityEngine;

public enum ItemType
{
    Droppable, Throwable
}

public interface IItem
{
    Transform transform { get; }

    Vector2 offset { get; }

    ItemType type { get; }

    void OnTake(Transform parent);

    void OnPut(Vector2 velocity);
}
