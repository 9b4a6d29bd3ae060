/*
 * Fills and shows a reusable dialog panel whose child objects are looked up by name. UpdateDisplay
 * sets the header and body text, binds the cancel button, and then, by DialogType, shows either
 * one middle button (Prompt) or a left and right pair, each labelled from buttonText. Every button
 * deactivates the host's dialogs first and then reports a DialogResult to the caller's callback;
 * cancel only deactivates and never calls the callback. ShowAndUpdate fills the panel before
 * activating and stretching it, while UpdateDisplay alone can refresh a panel that is already
 * visible.
 */
using System.Collections.Generic;
using Taps.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Taps.Controllers
{
    /// <summary>
    /// Shows a dialog with either a single prompt button or left and right buttons
    /// </summary>
    public class DialogController : MonoBehaviour
    {
        public void ShowAndUpdate(IDialogHost host, string header, string body, DialogType type, bool canCancel, List<string> buttonText, DialogCallback callback)
        {
            this.UpdateDisplay(host, header, body, type, canCancel, buttonText, callback);

            this.Show();
        }

        public void UpdateDisplay(IDialogHost host, string header, string body, DialogType type, bool canCancel, List<string> buttonText, DialogCallback callback)
        {
            // Cancel button
            GameObject cancelButton = this.gameObject.FindObject("Cancel");
            // Listeners are cleared before adding so that a panel reused for a new dialog does not
            // also run the handlers bound by earlier calls.
            cancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
            cancelButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                host.DeactivateAllUIDialogs();
            });

            // The cancel button is bound even when hidden, so the listener is ready if a later
            // call enables it.
            cancelButton.SetActive(canCancel);

            // Heading and Text
            GameObject container = this.gameObject.FindObject("Container");
            Text headerText = container.FindObject("Header").GetComponent<Text>();
            Text bodyText = container.FindObject("Text").GetComponent<Text>();

            headerText.text = header;
            bodyText.text = body;

            // Buttons
            GameObject options = container.FindObject("Options");
            GameObject leftButton = options.FindObject("LeftButton");
            GameObject rightButton = options.FindObject("RightButton");
            GameObject middleButton = options.FindObject("MiddleButton");

            // Prompt reads only buttonText[0]; every other type reads entries 0 and 1, so
            // buttonText needs two strings for those.
            if (type == DialogType.Prompt)
            {
                leftButton.SetActive(false);
                rightButton.SetActive(false);
                middleButton.SetActive(true);

                middleButton.GetComponentInChildren<Text>().text = buttonText[0];
                middleButton.GetComponent<Button>().onClick.RemoveAllListeners();
                middleButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    host.DeactivateAllUIDialogs();
                    // Prompt reports Close, while the two-button layout reports Left for
                    // buttonText[0] and Right for buttonText[1].
                    callback(this, DialogResult.Close);
                });
            }
            else
            {
                leftButton.SetActive(true);
                rightButton.SetActive(true);
                middleButton.SetActive(false);

                leftButton.GetComponentInChildren<Text>().text = buttonText[0];
                leftButton.GetComponent<Button>().onClick.RemoveAllListeners();
                leftButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    host.DeactivateAllUIDialogs();
                    callback(this, DialogResult.Left);
                });

                rightButton.GetComponentInChildren<Text>().text = buttonText[1];
                rightButton.GetComponent<Button>().onClick.RemoveAllListeners();
                rightButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    host.DeactivateAllUIDialogs();
                    callback(this, DialogResult.Right);
                });
            }
        }

        /// <summary>
        /// Private, so ShowAndUpdate is the only path in this class that activates the panel.
        /// </summary>
        private void Show()
        {
            this.gameObject.SetActive(true);
            // Zero offsets make the RectTransform's edges sit exactly on its anchors, so the panel
            // fills the area its anchors span.
            this.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            this.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        }
    }
}
