// Stand-in for Prism (Prism.Forms), written from this app's calls: navigation between the pages
// registered for navigation, from the page the service is bound to (or, unbound, from the current
// page), telling view models through IInitialize, INavigatedAware and IDestructible.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Mvvm;
using Prism.Unity;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal sealed class PageNavigationService : INavigationService
    {
        private const string NavigationPageName = "NavigationPage";

        private readonly UnityContainerExtension _container;
        private readonly Page _page;

        public PageNavigationService(UnityContainerExtension container, Page page)
        {
            _container = container;
            _page = page;
        }

        private static Page mainPage => Application.Current.MainPage;

        /// <summary>The page navigation starts from: the bound page, else the page on top.</summary>
        private Page origin => _page ?? PageUtilities.GetCurrentPage(mainPage);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null,
            bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var isAbsolute = name.StartsWith("/", StringComparison.Ordinal);
                var segments = name.TrimStart('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                var backCount = segments.TakeWhile(s => s == "..").Count();
                segments = segments.Skip(backCount).ToList();
                if (segments.Count == 0 && backCount == 0)
                    throw new ArgumentException($"'{name}' names no page.", nameof(name));

                // Every page is created first, so that a name that is not registered changes nothing.
                var reached = segments.Select(segment => (Page: createPage(segment), Parameters: getSegmentParameters(segment, parameters))).ToList();

                // The view models of each new page (a tabbed page's tabs too) get its parameters before it is shown.
                var initialized = new List<object>();
                foreach (var (page, pageParameters) in reached)
                {
                    var contexts = PageUtilities.GetTreeContexts(page).Except(initialized).ToList();
                    initialized.AddRange(contexts);
                    notify<IInitialize>(contexts, vm => vm.Initialize(pageParameters));
                }

                var from = origin;
                var left = from == null ? new List<object>() : PageUtilities.GetShownContexts(from);
                var removed = new List<Page>();
                if (isAbsolute)
                {
                    if (mainPage != null)
                    {
                        while (mainPage.Navigation.ModalStack.Count > 0)
                            removed.Add(await mainPage.Navigation.PopModalAsync(false));
                        removed.Add(mainPage);
                    }
                }
                else
                {
                    for (var i = 0; i < backCount; i++)
                        from = await popAsync(from, useModalNavigation, animated, removed);
                }

                for (var i = 0; i < reached.Count; i++)
                {
                    var page = reached[i].Page;
                    if (page is NavigationPage navigationPage && i + 1 < reached.Count)
                    {
                        // The next name becomes the root of the new NavigationPage.
                        await navigationPage.PushAsync(reached[i + 1].Page, false);
                        await placeAsync(from, page, isAbsolute && i == 0, useModalNavigation, animated);
                        from = reached[++i].Page;
                    }
                    else
                    {
                        await placeAsync(from, page, isAbsolute && i == 0, useModalNavigation, animated);
                        from = page;
                    }
                }

                notify<INavigatedAware>(left, vm => vm.OnNavigatedFrom(parameters));

                // Back to a page that was already there: it receives the parameters as well.
                if (segments.Count == 0 && from != null)
                    reached.Add((from, parameters));

                var told = new List<object>();
                foreach (var (page, pageParameters) in reached)
                {
                    var contexts = PageUtilities.GetShownContexts(page).Except(told).ToList();
                    told.AddRange(contexts);
                    notify<INavigatedAware>(contexts, vm => vm.OnNavigatedTo(pageParameters));
                }

                destroy(removed);
                return new NavigationResult();
            }
            catch (Exception ex)
            {
                return new NavigationResult(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null,
            bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var from = origin;
                var left = PageUtilities.GetShownContexts(from);
                var removed = new List<Page>();
                var current = await popAsync(from, useModalNavigation, animated, removed);

                leave(left, current, parameters, removed);
                return new NavigationResult();
            }
            catch (Exception ex)
            {
                return new NavigationResult(ex);
            }
        }

        public async Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var from = origin;
                var navigationPage = getNavigationPage(from) ??
                                     throw new InvalidOperationException("The page is not in a NavigationPage.");
                var stack = navigationPage.Navigation.NavigationStack;
                var removed = stack.Skip(1).ToList();
                if (removed.Count == 0)
                    throw new InvalidOperationException("The page is already the root of its NavigationPage.");

                var left = PageUtilities.GetShownContexts(from);
                await navigationPage.PopToRootAsync();

                leave(left, navigationPage.CurrentPage, parameters, removed);
                return new NavigationResult();
            }
            catch (Exception ex)
            {
                return new NavigationResult(ex);
            }
        }

        public string GetNavigationUriPath()
        {
            var names = new List<string>();
            if (mainPage != null)
            {
                addNames(mainPage, names);
                foreach (var modal in mainPage.Navigation.ModalStack)
                    addNames(modal, names);
            }

            return "/" + string.Join("/", names);
        }

        /// <summary>
        /// Selects the tab of the tabbed page around the bound page whose page (or whose
        /// NavigationPage's root) is registered under the name, and tells its view model.
        /// </summary>
        internal Task<INavigationResult> SelectTabAsync(string name, INavigationParameters parameters)
        {
            try
            {
                var page = origin;
                var tabbedPage = page as TabbedPage;
                for (var p = page; tabbedPage == null && p?.Parent is Page parent; p = parent)
                    tabbedPage = parent as TabbedPage;
                if (tabbedPage == null)
                    throw new InvalidOperationException("The page is not in a tabbed page.");

                var tab = tabbedPage.Children.FirstOrDefault(child =>
                              _container.GetName(child.GetType()) == name ||
                              child is NavigationPage np && np.RootPage != null && _container.GetName(np.RootPage.GetType()) == name)
                          ?? throw new KeyNotFoundException($"No tab holds a page registered as '{name}'.");

                tabbedPage.CurrentPage = tab;
                notify<INavigatedAware>(PageUtilities.GetShownContexts(tab).Where(c => c != tabbedPage.BindingContext),
                    vm => vm.OnNavigatedTo(parameters ?? new NavigationParameters()));
                return Task.FromResult<INavigationResult>(new NavigationResult());
            }
            catch (Exception ex)
            {
                return Task.FromResult<INavigationResult>(new NavigationResult(ex));
            }
        }

        private void addNames(Page page, List<string> names)
        {
            if (page is NavigationPage navigationPage)
            {
                names.Add(NavigationPageName);
                foreach (var child in navigationPage.Navigation.NavigationStack)
                    addNames(child, names);
                return;
            }

            names.Add(_container.GetName(page.GetType()));
            if (page is TabbedPage tabbedPage && tabbedPage.CurrentPage != null)
                addNames(tabbedPage.CurrentPage, names);
            else if (page is FlyoutPage flyoutPage && flyoutPage.Detail != null)
                addNames(flyoutPage.Detail, names);
        }

        /// <summary>
        /// Creates the page registered under the segment's name. A page that asked for no view
        /// model in its XAML or code gets its registered one here.
        /// </summary>
        private Page createPage(string segment)
        {
            var registration = _container.GetPage(segment.Split('?')[0]);
            Page page;
            try
            {
                page = (Page)Activator.CreateInstance(registration.View);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }

            if (!page.IsSet(ViewModelLocator.AutowireViewModelProperty) && page.BindingContext == null)
                ViewModelLocator.Autowire(page);
            PageUtilities.HookLifecycle(page);
            return page;
        }

        private static INavigationParameters getSegmentParameters(string segment, INavigationParameters parameters)
        {
            var query = segment.Contains("?") ? segment.Substring(segment.IndexOf('?') + 1) : null;
            var segmentParameters = new NavigationParameters(query);
            foreach (var pair in parameters)
                segmentParameters.Add(pair.Key, pair.Value);
            return segmentParameters;
        }

        /// <summary>
        /// Shows a new page: as MainPage, pushed on the NavigationPage that holds the origin, or,
        /// when asked for, when there is none, or when the new page is itself a NavigationPage,
        /// pushed modally.
        /// </summary>
        private static async Task placeAsync(Page from, Page page, bool asMainPage, bool? useModalNavigation, bool animated)
        {
            if (asMainPage || mainPage == null)
            {
                Application.Current.MainPage = page;
                return;
            }

            var navigationPage = getNavigationPage(from);
            if (useModalNavigation != true && navigationPage != null && !(page is NavigationPage))
            {
                watchSystemPops(navigationPage);
                await navigationPage.PushAsync(page, animated);
            }
            else
                await mainPage.Navigation.PushModalAsync(page, animated);
        }

        /// <summary>
        /// Takes one page off: from the nearest NavigationPage around the page that holds more than
        /// its root, else the modal page on top. Returns the page now shown.
        /// </summary>
        private static async Task<Page> popAsync(Page from, bool? useModalNavigation, bool animated, List<Page> removed)
        {
            if (useModalNavigation != true)
            {
                for (var navigationPage = getNavigationPage(from); navigationPage != null; navigationPage = getNavigationPage(navigationPage.Parent as Page))
                {
                    if (navigationPage.Navigation.NavigationStack.Count > 1)
                    {
                        poppedByService.Add(navigationPage.CurrentPage);
                        removed.Add(await navigationPage.PopAsync(animated));
                        return PageUtilities.GetShownPage(navigationPage.CurrentPage);
                    }
                }
            }

            var modalStack = mainPage.Navigation.ModalStack;
            if (modalStack.Count == 0)
                throw new InvalidOperationException("There is no page to go back to.");

            removed.Add(await mainPage.Navigation.PopModalAsync(animated));
            return PageUtilities.GetCurrentPage(mainPage);
        }

        private static readonly HashSet<Page> poppedByService = new HashSet<Page>();

        private static readonly ConditionalWeakTable<NavigationPage, object> watched = new ConditionalWeakTable<NavigationPage, object>();

        /// <summary>
        /// A page that the system pops (the back key, the navigation bar's arrow) is left as
        /// GoBackAsync leaves it: its view models are told OnNavigatedFrom, those of the page now
        /// shown OnNavigatedTo with the same parameters, and it is destroyed.
        /// </summary>
        private static void watchSystemPops(NavigationPage navigationPage)
        {
            if (watched.TryGetValue(navigationPage, out _))
                return;
            watched.Add(navigationPage, null);
            navigationPage.Popped += (sender, e) =>
            {
                if (poppedByService.Remove(e.Page))
                    return;
                leave(PageUtilities.GetShownContexts(e.Page), PageUtilities.GetShownPage(navigationPage.CurrentPage), new NavigationParameters(), new[] { e.Page });
            };
        }

        /// <summary>The page itself when it is a NavigationPage, else the nearest one around it.</summary>
        private static NavigationPage getNavigationPage(Page page)
        {
            for (var p = page; p != null; p = p.Parent as Page)
            {
                if (p is NavigationPage navigationPage)
                    return navigationPage;
            }

            return null;
        }

        /// <summary>
        /// The end of every way back: the view models of the page left are told OnNavigatedFrom,
        /// those of the page now shown OnNavigatedTo, and the pages taken off are destroyed.
        /// </summary>
        private static void leave(IEnumerable<object> left, Page shown, INavigationParameters parameters, IEnumerable<Page> removed)
        {
            notify<INavigatedAware>(left, vm => vm.OnNavigatedFrom(parameters));
            notify<INavigatedAware>(PageUtilities.GetShownContexts(shown), vm => vm.OnNavigatedTo(parameters));
            destroy(removed);
        }

        private static void notify<T>(IEnumerable<object> contexts, Action<T> action)
        {
            foreach (var context in contexts.OfType<T>().ToList())
                action(context);
        }

        /// <summary>
        /// Tells the view models of pages that left the stack for good; a view model that a page
        /// still shown also uses (an inherited BindingContext) is kept.
        /// </summary>
        private static void destroy(IEnumerable<Page> pages)
        {
            var kept = new List<object>();
            if (mainPage != null)
            {
                kept.AddRange(PageUtilities.GetTreeContexts(mainPage));
                foreach (var modal in mainPage.Navigation.ModalStack)
                    kept.AddRange(PageUtilities.GetTreeContexts(modal));
            }

            notify<IDestructible>(pages.SelectMany(PageUtilities.GetTreeContexts).Distinct().Except(kept), vm => vm.Destroy());
        }
    }
}
