namespace ValdaDor.Mobile.Platform.Base.ViewModel.Enums
{
    /// <summary>
    /// The state of a screen's content, set through ChangeContentStatus; each value decides which
    /// of the loading, content and no-content areas a page shows.
    /// </summary>
    public enum LoadingStatus
    {
        Loading,
        ShowContent,
        NoContent,
        PullToRefresh,
        /// <summary>Reloads behind the content that is already shown, with no indicator.</summary>
        SilentLoading,
        /// <summary>A search matched nothing: the (empty) list and its search bar stay shown.</summary>
        EmptySearch,
        /// <summary>A web page started loading.</summary>
        Started,
        /// <summary>A web page finished loading.</summary>
        Completed
    }
}
