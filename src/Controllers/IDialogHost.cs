namespace Taps.Controllers {
    /// <summary>
    /// Whoever opens a dialog closes them all when a button is pressed.
    /// </summary>
    public interface IDialogHost {
        void DeactivateAllUIDialogs();
    }

    public delegate void DialogCallback(DialogController controller, DialogResult result);

    public delegate void PromoCodeCallback(PromoCodeController controller, string code);
}
