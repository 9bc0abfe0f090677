/*
 * Code-behind for a dialog whose layout comes from compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Dialogs.Travel
{
  [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class AirMissedSavingsDialog
  {
    /// <summary>
    /// InitializeComponent builds the controls declared in the paired XAML.
    /// </summary>
    public AirMissedSavingsDialog() => this.InitializeComponent();
  }
}
