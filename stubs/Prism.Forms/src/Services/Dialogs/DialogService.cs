// Stand-in for Prism (Prism.Forms), written from this app's calls: shows a registered dialog view on
// a page pushed modally over the current one, with its view model, and pops it when the view model
// asks to close.
using System;
using System.Linq;
using System.Reflection;
using Prism.Mvvm;
using Prism.Unity;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// ShowDialog creates the registered view, autowires a view model only when the view has no
    /// BindingContext, and fails through the callback unless that view model is IDialogAware.
    /// OnDialogOpened runs before the host page is pushed. A RequestClose or an allowed background
    /// tap runs close: it checks CanCloseDialog, sets the closing flag so later requests are
    /// ignored, pops modal pages while the host is still on the stack, then calls OnDialogClosed
    /// and the callback.
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        private readonly UnityContainerExtension _container;

        public DialogService(UnityContainerExtension container)
        {
            _container = container;
        }

        public async void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            try
            {
                var registration = _container.GetDialog(name);
                View view;
                try
                {
                    view = (View)Activator.CreateInstance(registration.View);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                if (view.BindingContext == null)
                    ViewModelLocator.Autowire(view);
                var viewModel = view.BindingContext as IDialogAware ??
                                throw new InvalidOperationException($"The dialog '{name}' has no IDialogAware view model.");

                var host = createHost(view);
                var navigation = Application.Current.MainPage.Navigation;
                var closing = false;

                async void close(IDialogParameters result)
                {
                    if (closing || !viewModel.CanCloseDialog())
                        return;
                    closing = true;
                    viewModel.RequestClose -= close;
                    while (navigation.ModalStack.Contains(host))
                        await navigation.PopModalAsync(false);
                    viewModel.OnDialogClosed();
                    callback?.Invoke(new DialogResult(result));
                }

                viewModel.RequestClose += close;
                host.BackgroundTapped = () =>
                {
                    if (DialogLayout.GetCloseOnBackgroundTapped(view))
                        close(new DialogParameters());
                };

                viewModel.OnDialogOpened(parameters ?? new DialogParameters());
                await navigation.PushModalAsync(host, false);
            }
            catch (Exception ex)
            {
                callback?.Invoke(new DialogResult(null, ex));
            }
        }

        /// <summary>
        /// A see-through page holding the dialog view centred, sized by DialogLayout, over a mask
        /// that closes the dialog when tapped (where the dialog allows).
        /// </summary>
        private static DialogHostPage createHost(View view)
        {
            var host = new DialogHostPage { BackgroundColor = Color.Transparent, BindingContext = view.BindingContext };
            var mask = new BoxView { BackgroundColor = Color.Black.MultiplyAlpha(0.5), IsVisible = DialogLayout.GetUseMask(view) };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => host.BackgroundTapped?.Invoke();
            mask.GestureRecognizers.Add(tap);
            view.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == DialogLayout.UseMaskProperty.PropertyName)
                    mask.IsVisible = DialogLayout.GetUseMask(view);
            };

            var layout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(mask, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mask, AbsoluteLayoutFlags.All);
            layout.Children.Add(mask);

            var flags = AbsoluteLayoutFlags.PositionProportional;
            var width = AbsoluteLayout.AutoSize;
            var height = AbsoluteLayout.AutoSize;
            if (view.IsSet(DialogLayout.RelativeWidthRequestProperty))
            {
                flags |= AbsoluteLayoutFlags.WidthProportional;
                width = DialogLayout.GetRelativeWidthRequest(view);
            }

            if (view.IsSet(DialogLayout.RelativeHeightRequestProperty))
            {
                flags |= AbsoluteLayoutFlags.HeightProportional;
                height = DialogLayout.GetRelativeHeightRequest(view);
            }

            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0.5, 0.5, width, height));
            AbsoluteLayout.SetLayoutFlags(view, flags);
            layout.Children.Add(view);

            host.Content = layout;
            return host;
        }

        private sealed class DialogHostPage : ContentPage
        {
            public Action BackgroundTapped { get; set; }
        }
    }
}
