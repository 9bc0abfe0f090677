namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Platform soft keyboard control.
    /// </summary>
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
