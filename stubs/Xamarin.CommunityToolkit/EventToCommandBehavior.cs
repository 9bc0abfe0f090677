// Stands in for EventToCommandBehavior of Xamarin.CommunityToolkit: runs the bound command when the
// named event of its element fires, with the element's binding context as its own.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private VisualElement _element;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _element = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += onBindingContextChanged;
            _event = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'.");
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(onEvent)));
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= onBindingContextChanged;
            _element = null;
            base.OnDetachingFrom(bindable);
        }

        private void onBindingContextChanged(object sender, EventArgs e) => BindingContext = _element.BindingContext;

        private void onEvent(object sender, EventArgs e)
        {
            if (Command?.CanExecute(null) == true)
                Command.Execute(null);
        }
    }
}
