/*
 * Enumerations shared across the game: grid kind, a tile's pressed and animation states, dialog
 * type and result, and what follows a finished game.
 */
namespace Taps.Controllers {
    public enum GridType {
        Player,
        Aim
    }

    public enum TilePressedState {
        Off,
        OnPlus,
        OnMinus
    }

    public enum AnimationState {
        None,
        Nudge
    }

    public enum DialogType {
        Prompt,
        YesNo
    }

    public enum DialogResult {
        Left,
        Right,
        Close
    }

    public enum WhatNextType {
        NextGame,
        NewDifficulty,
        Finish
    }
}
