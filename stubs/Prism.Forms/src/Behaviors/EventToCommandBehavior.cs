// Stand-in for Prism (Prism.Forms), written from this app's calls: runs a command when an event of
// the element it is attached to fires, passing CommandParameter, or the event args converted by
// EventArgsConverter, or the event args themselves.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    /// <summary>
    /// Has no EventArgsParameterPath property. Prism's own behaviour has one, which can take the
    /// command parameter from a property path on the event args.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
                propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).rehook());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterParameterProperty =
            BindableProperty.Create(nameof(EventArgsConverterParameter), typeof(object), typeof(EventToCommandBehavior));

        private VisualElement _associatedObject;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        public object EventArgsConverterParameter
        {
            get => GetValue(EventArgsConverterParameterProperty);
            set => SetValue(EventArgsConverterParameterProperty, value);
        }

        /// <summary>
        /// A behaviour does not inherit the BindingContext of its element: it follows it here, so
        /// that Command="{Binding ...}" binds to the element's view model.
        /// </summary>
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += onBindingContextChanged;
            hook();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            unhook();
            bindable.BindingContextChanged -= onBindingContextChanged;
            BindingContext = null;
            _associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void onBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _associatedObject.BindingContext;
        }

        private void rehook()
        {
            unhook();
            hook();
        }

        private void hook()
        {
            if (_associatedObject == null || string.IsNullOrEmpty(EventName))
                return;

            _event = _associatedObject.GetType().GetRuntimeEvent(EventName) ??
                     throw new ArgumentException($"{_associatedObject.GetType().Name} has no event named '{EventName}'.");

            // A handler of the event's own delegate type that hands sender and args on.
            var invoke = _event.EventHandlerType.GetRuntimeMethods().First(m => m.Name == "Invoke");
            var arguments = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var eventArgs = arguments.Length > 1 ? (Expression)Expression.Convert(arguments[1], typeof(object)) : Expression.Constant(null);
            var call = Expression.Call(Expression.Constant(this),
                typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(onEventRaised)), eventArgs);
            _handler = Expression.Lambda(_event.EventHandlerType, call, arguments).Compile();
            _event.AddEventHandler(_associatedObject, _handler);
        }

        private void unhook()
        {
            if (_event != null && _handler != null && _associatedObject != null)
                _event.RemoveEventHandler(_associatedObject, _handler);
            _event = null;
            _handler = null;
        }

        private void onEventRaised(object eventArgs)
        {
            var command = Command;
            if (command == null)
                return;

            var parameter = CommandParameter;
            if (parameter == null && EventArgsConverter != null)
                parameter = EventArgsConverter.Convert(eventArgs, typeof(object), EventArgsConverterParameter, CultureInfo.CurrentUICulture);
            else if (parameter == null)
                parameter = eventArgs;

            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
