/*
 * Cycles a UI Text label through a list of strings with next and previous buttons, wrapping at
 * both ends. Start shows or hides both arrow buttons and falls back to "On"/"Off" when no values
 * were set. Next and Previous find the current label in the list, step to a neighbour, write it
 * back and then pass the new text to the optional callback. SetValue changes the label without
 * calling the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Taps.Controllers
{
    /// <summary>
    /// A cycle button that changes it's value when clicked
    /// </summary>
    public class CycleButtonController : MonoBehaviour
    {
        /// <summary>
        /// Receives the text now shown on the label after Next or Previous has changed it.
        /// </summary>
        public delegate void ValueChanged(string newValue);

        public GameObject nextButton;
        public GameObject previousButton;
        public Text value;

        public bool doShowButtons;

        public List<string> availableValues;
        public ValueChanged callback;

        void Start()
        {
            nextButton.SetActive(doShowButtons);
            previousButton.SetActive(doShowButtons);

            // Only an unset or empty list is replaced; a configured list is kept as it is.
            if (availableValues == null || availableValues.Count == 0)
            {
                availableValues = new List<string>() { "On", "Off" };
            }
        }

        public void SetValue(string newValue)
        {
            this.value.text = newValue;
        }

        public string GetValue()
        {
            return this.value.text;
        }

        public void Next()
        {
            // A label not found in the list gives -1 here, so Next moves to the first entry (index
            // 0).
            int index = this.availableValues.IndexOf(this.value.text);

            // Wraps past the end: with three values and index 2, index + 1 is 3, so the first
            // value is shown.
            if (index + 1 >= this.availableValues.Count())
            {
                this.value.text = this.availableValues[0];
            }
            else
            {
                this.value.text = this.availableValues[index + 1];
            }

            if (this.callback != null)
            {
                this.callback(this.value.text);
            }
        }

        public void Previous()
        {
            int index = this.availableValues.IndexOf(this.value.text);

            // Wraps before the start. A label not in the list (-1) also lands here and shows the
            // last value.
            if (index - 1 < 0)
            {
                this.value.text = this.availableValues[this.availableValues.Count() - 1];
            }
            else
            {
                this.value.text = this.availableValues[index - 1];
            }

            if (this.callback != null)
            {
                this.callback(this.value.text);
            }
        }
    }
}
