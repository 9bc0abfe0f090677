// Stands in for Syncfusion.DataSource.Extensions as the app uses it: the group that a shaped data
// source yields, a ToObservableCollection helper, and attached properties that run a command
// when a view is tapped.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.DataSource.Extensions
{
    public class GroupResult : INotifyPropertyChanged
    {
        private bool _isExpand = true;

        public GroupResult(object key, IList<object> items)
        {
            Key = key;
            Items = items;
        }

        public object Key { get; }
        public IList<object> Items { get; }
        public int Count => Items.Count;

        /// <summary>Whether the group's items are shown.</summary>
        public bool IsExpand
        {
            get => _isExpand;
            set
            {
                if (_isExpand == value) return;
                _isExpand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpand)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public static class EnumerableExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) =>
            new ObservableCollection<T>(source);
    }

    /// <summary>
    /// Tapped holds a command; a view it is set on runs that command with TappedArguments when
    /// tapped.
    /// </summary>
    public static class Interactions
    {
        public static readonly BindableProperty TappedProperty =
            BindableProperty.CreateAttached("Tapped", typeof(ICommand), typeof(Interactions), null,
                propertyChanged: (b, o, n) => attach(b as View));

        public static readonly BindableProperty TappedArgumentsProperty =
            BindableProperty.CreateAttached("TappedArguments", typeof(object), typeof(Interactions), null);

        public static ICommand GetTapped(BindableObject view) => (ICommand)view.GetValue(TappedProperty);
        public static void SetTapped(BindableObject view, ICommand value) => view.SetValue(TappedProperty, value);
        public static object GetTappedArguments(BindableObject view) => view.GetValue(TappedArgumentsProperty);
        public static void SetTappedArguments(BindableObject view, object value) => view.SetValue(TappedArgumentsProperty, value);

        private static void attach(View view)
        {
            if (view == null)
                return;
            foreach (var recognizer in view.GestureRecognizers)
                if (recognizer is TapGestureRecognizer tap && tap.ClassId == nameof(Interactions))
                    return;
            var tapRecognizer = new TapGestureRecognizer { ClassId = nameof(Interactions) };
            tapRecognizer.Tapped += (s, e) =>
            {
                var command = GetTapped(view);
                var argument = GetTappedArguments(view);
                if (command != null && command.CanExecute(argument))
                    command.Execute(argument);
            };
            view.GestureRecognizers.Add(tapRecognizer);
        }
    }
}
