/*
 * Extension helpers that look only at a GameObject's direct children, in sibling order, never at
 * deeper descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectUtils
{

    public static GameObject FindChild(this GameObject gameObject, Func<GameObject, bool> predicate)
    {
        // Returns the first direct child matching the predicate, or null when none matches or
        // there are no children.
        return Enumerable.Range(0, gameObject.transform.childCount)
            .Select((index) => gameObject.transform.GetChild(index).gameObject)
            .FirstOrDefault(predicate);
    }

    public static GameObject FindTaggedChild(this GameObject gameObject, string tag)
    {
        return FindChild(gameObject, (child) => child.CompareTag(tag));
    }

    public static List<Transform> GetFirstLevelChildren(this Transform transform)
    {
        var children = new List<Transform>();
        // Uses Transform indexes, so inactive children are included too; a new list is returned on
        // each call.
        for(int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }

        return children;
    }
}
