/*
 * Maps a screen position to scene objects by casting a ray from the main camera through it against
 * all colliders. The generic pair returns the nearest hit whose collider carries component T; the
 * tag lookup returns the first matching hit in array order.
 */
namespace Utils
{
    using UnityEngine;

    public static class ColliderFinder
    {

        /// <summary>
        /// Helper method to find an element from collider
        /// </summary>
        public static T FindCollidedControl<T>(Vector2 touchPos) where T : Component
        {
            // Requires a camera tagged MainCamera.
            var cam = Camera.main;
            Ray r = cam.ScreenPointToRay(touchPos);
            RaycastHit aim;
            // RaycastAll results are not sorted by distance, which is why the overload below
            // searches for the nearest hit.
            var hits = Physics.RaycastAll(r, Mathf.Infinity);
            // The focus hit is discarded; only the component is returned.
            return FindCollidedControl<T>(hits, out aim);
        }
        public static T FindCollidedControl<T>(RaycastHit[] hits, out RaycastHit focusHit) where T : Component
        {
            focusHit = new RaycastHit();
            T nearestControl = null;
            // Shortest distance
            float focusDist = Mathf.Infinity;

            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit aim = hits[i];
                // Looks only on the collider's own object, so a T on a parent is not found.
                var component = aim.collider.transform.GetComponent<T>();
                // Strict > keeps the earlier hit on ties. E.g. hits at 5 (has T), 3 (no T) and 2
                // (has T) return the one at 2.
                if (component != null && focusDist > aim.distance)
                {
                    nearestControl = component;
                    focusDist = aim.distance;
                    focusHit = aim;
                }
            }

            // Null, with a default focusHit, when hits is empty or no hit carries T.
            return nearestControl;
        }

        public static GameObject FindCollidedObjectByTag(Vector2 touchPos, string tag)
        {
            var cam = Camera.main;
            Ray r = cam.ScreenPointToRay(touchPos);
            var hits = Physics.RaycastAll(r, Mathf.Infinity);
            GameObject obj = null;
            // Because the order is unspecified, with several tagged colliders the one returned is
            // not necessarily the closest.
            foreach (var hit in hits)
            {
                if (hit.collider.CompareTag(tag))
                {
                    obj = hit.collider.gameObject;
                    break;
                }
            }

            return obj;
        }
    }

}
