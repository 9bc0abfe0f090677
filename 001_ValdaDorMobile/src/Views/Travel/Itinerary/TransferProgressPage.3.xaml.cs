/*
 * Builds, in code, a data template that draws each transfer marker as a duo-tone icon stacked
 * above a text label, with every visual property taken from bindings on the item it is applied to.
 * Styles for both views come from FindStyle, which checks the page's own resources before the
 * application's.
 */
namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;
    using global::System.Xml.Serialization;
    using global::Syncfusion.SfMaps.XForms;
    using global::ValdaDor.Mobile.Controls.Icons;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Travel\\Itinerary\\TransferProgressPage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TransferProgressPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary.TransferProgressViewModel>
    {
        private DataTemplate CreateTransferMarkerTemplate()
        {
            // The factory runs once per templated item, so every marker gets its own layout, icon
            // and label instances, each bound to that item's context.
            return new DataTemplate(() =>
            {
                // The negative top and left padding shifts the content up and left by 12 units,
                // and turning off clipping keeps that shifted content visible outside the layout's
                // bounds.
                var layout = new StackLayout
                {
                    Padding = new Thickness(-12d, -12d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = false,
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Center
                };

                var icon = new DuoToneIconControl();
                // Binding paths are plain strings, so a property renamed on the item type is not
                // caught at compile time; the icon just shows no value.
                icon.SetBinding(DuoToneIconControl.IconSizeProperty, "IconSize");
                icon.SetBinding(DuoToneIconControl.PrimaryColorProperty, "PrimaryColour");
                icon.SetBinding(DuoToneIconControl.PrimaryIconProperty, "PrimaryIcon");
                icon.SetBinding(DuoToneIconControl.SecondaryColorProperty, "SecondaryColour");
                icon.SetBinding(DuoToneIconControl.SecondaryIconProperty, "SecondaryIcon");
                icon.Style = FindStyle("ValdaDor.Icons.Label.DuoTone");
                layout.Children.Add(icon);

                var label = new Xamarin.Forms.Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("ValdaDor.Mobile.Controls.Label.SmallParagraph.Bold")
                };
                label.SetBinding(Xamarin.Forms.Label.TextProperty, "Label");
                layout.Children.Add(label);

                return layout;
            });
        }

        private Style FindStyle(string key)
        {
            // Page-level resources take precedence, and the null check covers a page with no
            // dictionary of its own.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // The direct cast throws InvalidCastException if the key holds something other
                // than a Style.
                return (Style)value;
            }

            // Reached when the page has no entry for the key; the application dictionary is read
            // by indexer, not by TryGetValue.
            return (Style)Application.Current.Resources[key];
        }
    }
}
