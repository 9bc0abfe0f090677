using ValdaDor.Mobile.Platform.Models.Helpers;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Profile
{
    /// <summary>
    /// The plain form views that the profile pages built in code add beside their own builders:
    /// an entry, a choice opened by a tap, a switch and a button, each bound by path to a
    /// validatable field of the view model and showing its first error.
    /// </summary>
    internal static class ProfileForm
    {
        public static View Page(params View[] views)
        {
            var form = new StackLayout { Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.StackLayout.Form") };
            foreach (var view in views)
                form.Children.Add(view);
            return new ScrollView { Content = form };
        }

        public static View Entry(string field)
        {
            var entry = new Entry();
            entry.SetBinding(Xamarin.Forms.Entry.PlaceholderProperty, field + ".Placeholder");
            entry.SetBinding(Xamarin.Forms.Entry.TextProperty, field + ".Value", BindingMode.TwoWay);
            return WithErrors(field, entry);
        }

        // The caption and the value shown are one row; a tap on it runs the command, given the
        // field itself where the command serves more than one field.
        public static View Choice(string caption, string field, string command, bool fieldIsParameter = false, string shown = ".Value.DisplayValue")
        {
            var value = new Label();
            value.SetBinding(Label.TextProperty, field + shown);
            var choice = WithErrors(field, new Label { Text = caption }, value);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, command);
            if (fieldIsParameter)
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, field);
            choice.GestureRecognizers.Add(tap);
            return choice;
        }

        public static View Toggle(string caption, string field)
        {
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, field + ".Value", BindingMode.TwoWay);
            return WithErrors(field, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = caption }, toggle } });
        }

        public static Button Action(string text, string command)
        {
            var button = new SfButton { Text = text, Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Button.Default") };
            button.SetBinding(Button.CommandProperty, command);
            return button;
        }

        // The view a swiped list row shows: a tap on it runs the row's own delete command.
        public static View SwipeDelete()
        {
            var delete = new Label { Text = "Delete" };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteCommand");
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            delete.GestureRecognizers.Add(tap);
            return delete;
        }

        private static View WithErrors(string field, params View[] views)
        {
            var error = new Label { Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Label.ValidationErrorLabel") };
            error.SetBinding(Label.TextProperty, new Binding(field + ".Errors", converter: (IValueConverter)ResourceDictionaryHelper.GetResourceValue<object>("FirstValidationErrorConverter")));
            var layout = new StackLayout();
            foreach (var view in views)
                layout.Children.Add(view);
            layout.Children.Add(error);
            return layout;
        }
    }
}
