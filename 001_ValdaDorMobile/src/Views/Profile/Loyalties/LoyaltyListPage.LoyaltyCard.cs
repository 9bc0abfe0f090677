/*
 * Builds the layout for one loyalty card and returns it as an object. The vendor name, type and
 * number labels are bound by property name, so they read from whatever binding context the
 * returned view gets. All styles are looked up by key through ResourceDictionaryHelper.
 */
using System;
using Syncfusion.ListView.XForms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    public partial class LoyaltyListPage : ValdaDorPageBase<LoyaltyListViewModel>
    {
        /// <summary>
        /// Each call creates a new, separate view tree, so no label or card is shared between
        /// calls.
        /// </summary>
        object LoadDataTemplate()
        {
            var vendorNameLabel = new Label
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.Default.Heading"),
            };
            // The binding has no source, so the path "VendorName" is resolved against the binding
            // context inherited by this label.
            vendorNameLabel.SetBinding(Label.TextProperty, "VendorName");

            var typeLabel = new Label
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };
            typeLabel.SetBinding(Label.TextProperty, "Type");

            var numberLabel = new Label
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };
            // The string format adds a prefix to the bound value. For example, a Number of 1234
            // shows as "No.: 1234".
            numberLabel.SetBinding(Label.TextProperty, new Binding("Number", stringFormat: "No.: {0}"));

            // The grid has two auto-height rows followed by a star row. It has a flexible star
            // column for the text and a fixed 30-unit column on the right.
            var card = new Syncfusion.XForms.Border.SfBorder
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Card.Default.NoShadow"),
                Content = new Grid
                {
                    Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.Default.Spaced"),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star)  }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) },
                    },
                    Children =
                    {
                        { vendorNameLabel, 0, 0 },
                        {
                            new StackLayout
                            {
                                // The type and number labels are stacked in column 0, row 1,
                                // directly beneath the vendor name in row 0.
                                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout"),
                                Children =
                                {
                                    typeLabel,
                                    numberLabel
                                }
                            }, 0, 1
                        },
                        {
                            new Label
                            {
                                // The (left, right, top, bottom) overload places this label in
                                // column 1 and spans rows 0 to 3 (exclusive). It covers the full
                                // card height, and CenterAndExpand centers it vertically. It has
                                // no text of its own, so its content and look come only from the
                                // style.
                                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            }, 1, 2, 0, 3
                        }
                    }
                }
            };

            return card;
        }
    }
}
