namespace Taps.FX {
    // The value is the sign of the alpha change: fading in clears the overlay.
    public enum FadeDirection {
        FadeIn = -1,
        FadeOut = 1
    }

    public enum ScaleMode {
        Max,
        Exact
    }
}
