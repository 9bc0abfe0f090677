// Stand-in for Prism (Prism.Forms), written from this app's calls: finding the page the user sees,
// and walking pages for the navigation service.
using System.Collections.Generic;
using System.Linq;
using Prism.AppModel;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>
        /// The page on top: the last modal page if any, then down through the shown page of each
        /// NavigationPage, tabbed page and flyout.
        /// </summary>
        public static Page GetCurrentPage(Page mainPage)
        {
            if (mainPage == null)
                return null;
            var modal = mainPage.Navigation.ModalStack;
            return GetShownPage(modal.Count > 0 ? modal[modal.Count - 1] : mainPage);
        }

        /// <summary>The innermost page that a page shows.</summary>
        internal static Page GetShownPage(Page page)
        {
            var inner = GetShownChild(page);
            return inner == null ? page : GetShownPage(inner);
        }

        private static Page GetShownChild(Page page)
        {
            switch (page)
            {
                case NavigationPage navigationPage:
                    return navigationPage.CurrentPage;
                case TabbedPage tabbedPage:
                    return tabbedPage.CurrentPage;
                case FlyoutPage flyoutPage:
                    return flyoutPage.Detail;
                default:
                    return null;
            }
        }

        /// <summary>A page and every page it holds.</summary>
        internal static IEnumerable<Page> GetPageTree(Page page)
        {
            yield return page;
            IEnumerable<Page> children;
            switch (page)
            {
                case NavigationPage navigationPage:
                    children = navigationPage.Navigation.NavigationStack;
                    break;
                case TabbedPage tabbedPage:
                    children = tabbedPage.Children;
                    break;
                case FlyoutPage flyoutPage:
                    children = new[] { flyoutPage.Flyout, flyoutPage.Detail };
                    break;
                default:
                    children = Enumerable.Empty<Page>();
                    break;
            }

            foreach (var child in children.Where(c => c != null).ToList())
            foreach (var descendant in GetPageTree(child))
                yield return descendant;
        }

        /// <summary>
        /// The view models of a page and of the pages it shows, each once: a NavigationPage or tab
        /// that inherits its parent's BindingContext adds nothing new.
        /// </summary>
        internal static List<object> GetShownContexts(Page page)
        {
            var contexts = new List<object>();
            for (var current = page; current != null; current = GetShownChild(current))
            {
                if (current.BindingContext != null && !contexts.Contains(current.BindingContext))
                    contexts.Add(current.BindingContext);
            }

            return contexts;
        }

        /// <summary>The view models of every page in a tree, each once.</summary>
        internal static List<object> GetTreeContexts(Page page)
        {
            return GetPageTree(page).Select(p => p.BindingContext).Where(c => c != null).Distinct().ToList();
        }

        /// <summary>The outermost page that holds this one (the page itself when it stands alone).</summary>
        internal static Page GetTopPage(Page page)
        {
            while (page.Parent is Page parent)
                page = parent;
            return page;
        }

        private static readonly BindableProperty HookedProperty =
            BindableProperty.CreateAttached("Hooked", typeof(bool), typeof(PageUtilities), false);

        /// <summary>
        /// Passes the page's appearing and disappearing to an IPageLifecycleAware view model, and a
        /// tabbed page's selection to IActiveAware view models of its tabs. Done once per page.
        /// </summary>
        internal static void HookLifecycle(Page page)
        {
            if ((bool)page.GetValue(HookedProperty))
                return;
            page.SetValue(HookedProperty, true);

            page.Appearing += (s, e) => (page.BindingContext as IPageLifecycleAware)?.OnAppearing();
            page.Disappearing += (s, e) => (page.BindingContext as IPageLifecycleAware)?.OnDisappearing();

            if (page is TabbedPage tabbedPage)
            {
                Page selected = null;
                void select()
                {
                    setActive(tabbedPage, selected, false);
                    selected = tabbedPage.CurrentPage;
                    setActive(tabbedPage, selected, true);
                }

                tabbedPage.CurrentPageChanged += (s, e) => select();
                if (tabbedPage.CurrentPage != null)
                    select();
            }
        }

        private static void setActive(Page tabbedPage, Page tab, bool isActive)
        {
            if (tab == null)
                return;
            foreach (var context in GetShownContexts(tab))
            {
                if (context != tabbedPage.BindingContext && context is IActiveAware activeAware)
                    activeAware.IsActive = isActive;
            }
        }
    }
}
