// Stand-in for Prism (Prism.Forms), written from this app's calls: parameters handed to the pages
// that a navigation reaches, and the interfaces through which view models receive them.
using System;
using System.Collections.Generic;
using Prism.Common;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        public NavigationParameters()
        {
        }

        public NavigationParameters(string query)
            : base(query)
        {
        }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception = null)
        {
            Exception = exception;
        }

        public bool Success => Exception == null;

        public Exception Exception { get; }
    }

    /// <summary>Told when its page is left and when it is reached.</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>Handed its page's parameters when the page is created, before the page is shown.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Told when its page leaves the navigation stack for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
