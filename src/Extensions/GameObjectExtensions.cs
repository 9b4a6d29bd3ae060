/*
 * Finds the first GameObject with a given name under a parent, searching inactive objects too.
 */
using UnityEngine;

namespace Taps.Extensions {
    public static class GameObjectExtensions {
        public static GameObject FindObject(this GameObject parent, string name) {
            // The parent itself is included in the search; null is returned when no name matches.
            Component[] trs = parent.GetComponentsInChildren(typeof(Transform), true);
            foreach (Transform t in trs) {
                if (t.name == name) {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
