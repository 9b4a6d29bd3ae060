/*
 * One tile of a grid, whose number lives in its Text and is parsed back on every read. On a player
 * grid, each press moves the tile to its next state among off, plus and minus, shifting its own
 * number and those of its orthogonal neighbours. Aim grid tiles only show target numbers and mark
 * whether they match. Nudge blinks the number until the blink count is reached or StopAnimation
 * cancels it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Taps.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Taps.Controllers {
    public class TileController : MonoBehaviour {
        public TilePressedState pressedState;
        public AnimationState animationState;
        public Color offColor;
        public Color onPlusColor;
        public Color onMinusColor;
        public Color correctColor;
        public Color textPressedColor;
        public Color textNotPressedColor;
        public int x;
        public int y;

        Text text;
        GridController grid;

        /// <summary>
        /// The grid is taken from the direct parent, so tiles must sit directly under their
        /// GridController.
        /// </summary>
        void Awake() {
            text = this.GetComponentInChildren<Text>();
            grid = transform.parent.GetComponent<GridController>();
        }

        /// <summary>
        /// Returns the tile to Off, ends any nudge and sets the number to 0; player tiles reset the
        /// text color, and aim tiles replay their idle animation.
        /// </summary>
        public void Reset() {
            pressedState = TilePressedState.Off;
            StopAnimation();
            var image = this.GetComponent<Image>();
            image.color = offColor;
            if (grid.gridType == GridType.Player) {
                text.color = textNotPressedColor;
            } else {
                this.GetComponent<Animator>().Play("AimTileIdle");
            }
            SetTileNumber(0);
        }

        public GridController GetGrid() {
            return grid;
        }

        /// <summary>
        /// Effects on the tile and each neighbour: Off to OnPlus adds 1, OnPlus to OnMinus
        /// subtracts 2 and OnMinus to Off adds 1, so a tile at 0 goes 1, -1, 0. With onlyPluses,
        /// OnPlus returns straight to Off, subtracting 1.
        /// </summary>
        public void ChangeState() {
            if (grid.gridType == GridType.Aim) { return; }
            var image = this.GetComponent<Image>();
            switch (pressedState) {
                case TilePressedState.Off:
                    pressedState = TilePressedState.OnPlus;
                    image.color = onPlusColor;
                    text.color = textPressedColor;
                    Increment();
                    break;
                case TilePressedState.OnPlus:
                    if (grid.onlyPluses) {
                        pressedState = TilePressedState.Off;
                        image.color = offColor;
                        text.color = textNotPressedColor;
                        Decrement();
                    } else {
                        pressedState = TilePressedState.OnMinus;
                        image.color = onMinusColor;
                        text.color = textPressedColor;
                        Decrement();
                        Decrement();
                    }
                    break;
                case TilePressedState.OnMinus:
                    pressedState = TilePressedState.Off;
                    image.color = offColor;
                    text.color = textNotPressedColor;
                    Increment();
                    break;
            }
            var animator = this.GetComponent<Animator>();
            if (animator) {
                animator.Play("TilePop");
            }
        }

        /// <summary>
        /// Changes this tile and every neighbour from GetAdjacentTiles by the same amount.
        /// </summary>
        public void Increment() {
            SetTileNumber(GetTileNumber() + 1);
            foreach (var tile in GetAdjacentTiles()) {
                tile.SetTileNumber(tile.GetTileNumber() + 1);
            }
        }

        public void Decrement() {
            SetTileNumber(GetTileNumber() - 1);
            foreach (var tile in GetAdjacentTiles()) {
                tile.SetTileNumber(tile.GetTileNumber() - 1);
            }
        }

        /// <summary>
        /// The color-change animation plays only when the current color differs from the target
        /// color, so repeated checks do not restart it; tiles without an Animator only compare.
        /// </summary>
        public bool MarkIfCorrect(int numberToCompare) {
            var isCorrect = GetTileNumber() == numberToCompare;
            var image = this.GetComponent<Image>();
            var animator = this.GetComponent<Animator>();
            if (animator) {
                if (isCorrect && !Utilities.AreColorsEqual(image.color, correctColor)) {
                    GetComponent<Animator>().Play("AimTileChangeColor_Correct");
                } else if (!isCorrect && !Utilities.AreColorsEqual(image.color, offColor)) {
                    GetComponent<Animator>().Play("AimTileChangeColor_NotCorrect");
                }

            }
            return isCorrect;
        }

        public TileController[] GetAdjacentTiles() {
            return grid.GetAdjacentTiles(this);
        }

        /// <summary>
        /// Convert.ToInt32 throws if the text is not an integer.
        /// </summary>
        public int GetTileNumber() {
            return Convert.ToInt32(text.text);
        }

        public void SetTileNumber(int number) {
            text.text = number.ToString();
        }

        public void StartNudge(int numBlinks = 2) {
            animationState = AnimationState.Nudge;
            StartCoroutine(Nudge(numBlinks));
        }

        /// <summary>
        /// Each blink hides the text for 0.3 seconds and shows it for 0.3, so two blinks take 1.2
        /// seconds; the loop ends early once animationState leaves Nudge.
        /// </summary>
        public IEnumerator Nudge(int numBlinks) {
            var doneBlinks = 0;
            while (doneBlinks < numBlinks && animationState == AnimationState.Nudge) {
                text.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.3f);
                text.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                doneBlinks++;
            }
        }

        /// <summary>
        /// Clearing the state makes a running Nudge stop at its next loop check, and the text is
        /// shown at once in case it was hidden mid-blink.
        /// </summary>
        public void StopAnimation() {
            animationState = AnimationState.None;
            text.gameObject.SetActive(true);
        }
    }
}
