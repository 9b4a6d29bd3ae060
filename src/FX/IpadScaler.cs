/*
 * On iPads, or when forced, adjusts the scale of the child named Container on every frame.
 */
using System;
using Taps.Extensions;
using UnityEngine;

namespace Taps.FX {
    public class IpadScaler : MonoBehaviour {

        public ScaleMode scaleMode;
        public float scaleAmount;
        public bool forceIpadMode;

        public void LateUpdate() {
            // The device model is matched against "ipad" case-insensitively; other devices return
            // before the search.
            var isIpad = SystemInfo.deviceModel.ToLower().Contains("ipad") || forceIpadMode;
            if (!isIpad) {
                return;
            }

            var container = this.gameObject.FindObject("Container");
            if (container != null) {
                var transform = container.transform;
                // Max caps each axis separately, so a scale of 1.2 by 0.8 with a limit of 1
                // becomes 1 by 0.8. Exact sets both axes to the amount. Z is never changed.
                if (scaleMode == ScaleMode.Max && (transform.localScale.x > scaleAmount || transform.localScale.y > scaleAmount)) {
                    var xScale = transform.localScale.x > scaleAmount ? scaleAmount : transform.localScale.x;
                    var yScale = transform.localScale.y > scaleAmount ? scaleAmount : transform.localScale.y;
                    transform.localScale = new Vector3(xScale, yScale, transform.localScale.z);

                } else if (scaleMode == ScaleMode.Exact) {
                    transform.localScale = new Vector3(scaleAmount, scaleAmount, transform.localScale.z);

                }
            }
        }


    }
}
