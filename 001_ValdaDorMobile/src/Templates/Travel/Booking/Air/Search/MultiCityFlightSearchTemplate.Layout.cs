/*
 * Builds the multi-city flight search form in code: a bound list of legs, an add-leg button, and
 * an expandable cabin-class picker with validation.
 */
using Prism.Behaviors;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Expander;
using Syncfusion.XForms.TextInputLayout;
using ValdaDor.Mobile.Platform.Converters.Interactions;
using ValdaDor.Mobile.Platform.Converters.Validation;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    public partial class MultiCityFlightSearchTemplate : StackLayout
    {
        /// <summary>
        /// Resources are assigned first because the cabin picker's error binding later reads
        /// FirstValidationErrorConverter from them.
        /// </summary>
        private void InitializeComponent()
        {
            var appResources = Application.Current.Resources;

            MultiCitySearchParent = this;
            Resources = new ResourceDictionary
            {
                { "FirstValidationErrorConverter", new FirstValidationErrorConverter() },
                { "SelectionChangedEventArgsConverter", new SelectionChangedEventArgsConverter() }
            };
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Spacing = 20;
            VerticalOptions = LayoutOptions.FillAndExpand;

            // Legs of the multi-city search
            var legsLayout = new StackLayout { Spacing = 20 };
            legsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("MultiCitySearches"));
            var legTemplateLoader = new LegTemplateLoader { root = this };
            var legTemplate = new DataTemplate(legTemplateLoader.LoadDataTemplate);
            legTemplateLoader.parentValues = new object[] { legTemplate, legsLayout, this };
            BindableLayout.SetItemTemplate(legsLayout, legTemplate);
            Children.Add(legsLayout);

            // Add leg button
            var borderAdd = new SfBorder
            {
                BorderColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.GreenPrimary"),
                BorderThickness = new Thickness(1),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Card.Bordered"),
                CornerRadius = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(20)
                    : Device.RuntimePlatform == Device.Android ? new Thickness(30) : default(Thickness),
                DashArray = new double[] { 10, 5 }
            };
            var addLegTap = new TapGestureRecognizer();
            addLegTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddMultiCityLegClickCommand"));
            borderAdd.GestureRecognizers.Add(addLegTap);

            var lblAdd = new StackLayout
            {
                Padding = new Thickness(15),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var lblAddIcon = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Icons.Label.Green"),
                Text = "\uF055"
            };
            lblAdd.Children.Add(lblAddIcon);
            var lblAddText = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Label.Paragraph"),
                Text = "ADD LEG",
                TextColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.GreenPrimary")
            };
            lblAdd.Children.Add(lblAddText);
            borderAdd.Content = lblAdd;
            Children.Add(borderAdd);

            // Advanced options
            var mtSearchExpander = new SfExpander
            {
                Margin = new Thickness(0, 20, 0, 0),
                DynamicSizeMode = DynamicSizeMode.Both,
                HeaderBackgroundColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.Transparent"),
                HeaderIconPosition = IconPosition.End,
                IconColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.Charcoal")
            };

            var advancedHeader = new Grid { Padding = new Thickness(0, 10) };
            advancedHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            advancedHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var advancedIcon = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Icons.Label.Charcoal"),
                Text = "\uF3F1",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(advancedIcon, 0);
            advancedHeader.Children.Add(advancedIcon);
            var advancedTitle = new Label
            {
                Padding = new Thickness(10, 0, 0, 0),
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Label.Paragraph"),
                Text = "Advanced Options",
                TextColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.Charcoal"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(advancedTitle, 1);
            advancedHeader.Children.Add(advancedTitle);
            mtSearchExpander.Header = advancedHeader;

            var stackLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            var connectionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Label.Paragraph"),
                TextColor = (Color)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.GreenPrimary"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            connectionLabel.SetBinding(Label.TextProperty, new Binding("Context.FlightConnection.Placeholder"));
            stackLayout.Children.Add(connectionLabel);

            // Cabin class picker
            var sfCabinTypePicker = new SfTextInputLayout
            {
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.TextInputLayout.Primary")
            };
            sfCabinTypePicker.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("Context.CabinType.Errors", converter: (IValueConverter)Resources["FirstValidationErrorConverter"]));
            sfCabinTypePicker.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("Context.CabinType.HasErrors"));
            sfCabinTypePicker.SetBinding(SfTextInputLayout.HelperTextProperty, new Binding("Context.CabinType.Instructions", BindingMode.TwoWay));
            sfCabinTypePicker.SetBinding(SfTextInputLayout.HintProperty, new Binding("Context.CabinType.Placeholder", BindingMode.TwoWay));

            var cabinTap = new TapGestureRecognizer();
            cabinTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectCabinClickCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SearchFlightsViewModel))));
            cabinTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Context.CabinType"));
            sfCabinTypePicker.GestureRecognizers.Add(cabinTap);

            sfCabinTypePicker.LeadingView = new Label
            {
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Icons.TextInputLayout.Primary"),
                Text = "\uF521"
            };
            sfCabinTypePicker.TrailingView = new Label
            {
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Entry.Label.ChevronRight")
            };

            var sfCabinType = new Entry
            {
                Keyboard = Keyboard.Default,
                Style = (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.TextInputLayout.ValuePicker")
            };
            sfCabinType.SetBinding(Entry.TextProperty, new Binding("Context.CabinType.Value.DisplayValue", BindingMode.TwoWay));
            var cabinValidationBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            cabinValidationBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("Context.CabinType.ValidationCommand"));
            sfCabinType.Behaviors.Add(cabinValidationBehavior);
            sfCabinTypePicker.InputView = sfCabinType;

            stackLayout.Children.Add(sfCabinTypePicker);
            mtSearchExpander.Content = stackLayout;
            Children.Add(mtSearchExpander);
        }
    }
}
