/*
 * On left click, raycasts from the main camera through the cursor, moves this object to the hit,
 * and sends SetTarget to setTargetOn.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;

        private void Update()
        {
            if (!Input.GetMouseButtonDown(0)) return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (!Physics.Raycast(ray, out hit)) return;

            // Lifted along the surface normal: on flat ground with 1.5, it sits 1.5 units above
            // the hit point.
            transform.position = hit.point + hit.normal*surfaceOffset;

            if (setTargetOn != null) {
                setTargetOn.SendMessage("SetTarget", transform);
            }
        }
    }
}
