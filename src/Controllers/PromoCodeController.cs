/*
 * Sets up and shows the promo code dialog. UpdateDisplay clears the input and rebinds the close,
 * OK and cancel buttons to the given host and callback; Show then makes the dialog fill its
 * parent. OK closes every dialog through the host and passes the entered text to the callback.
 */
using Taps.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Taps.Controllers {
    public class PromoCodeController : MonoBehaviour {

        public void ShowAndUpdate(IDialogHost host, PromoCodeCallback callback) {
            UpdateDisplay(host, callback);
            Show();
        }

        public void UpdateDisplay(IDialogHost host, PromoCodeCallback callback) {
            var closeButton = gameObject.FindObject("Cancel");
            // Listeners are removed before adding, so repeated calls do not stack handlers from
            // earlier hosts or callbacks.
            closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButton.GetComponent<Button>().onClick.AddListener(
                () => { host.DeactivateAllUIDialogs(); });
            closeButton.SetActive(true);

            var containerObject = gameObject.FindObject("Container");
            var inputField = containerObject.FindObject("InputField").GetComponent<InputField>();
            var optionsObject = containerObject.FindObject("Options");
            var okButton = optionsObject.FindObject("OKButton");
            var cancelButton = optionsObject.FindObject("CancelButton");

            inputField.text = string.Empty;
            okButton.SetActive(true);
            cancelButton.SetActive(true);

            okButton.GetComponent<Button>().onClick.RemoveAllListeners();
            // The text is read when OK is clicked, after the dialogs are deactivated.
            okButton.GetComponent<Button>().onClick.AddListener(
                () => { host.DeactivateAllUIDialogs(); callback(this, inputField.text); }
            );

            cancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
            cancelButton.GetComponent<Button>().onClick.AddListener(
                () => { host.DeactivateAllUIDialogs(); }
            );
        }

        private void Show() {
            gameObject.SetActive(true);
            // Zero offsets make the rect match its anchors exactly.
            gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        }
    }
}
