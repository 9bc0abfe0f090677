/*
 * Checks the shared view-model base through two small subclasses. ScreenViewModel counts
 * OnViewCreated calls and, in OnLoadingStatusChange, logs the status with its loading and content
 * flags after each change. A navigation service that only records the names it is asked to
 * navigate to shows where the base sends the user. Each test builds its own screen and drives
 * ChangeContentStatus, InvokedOnViewCreatedEvent, OnNavigatedTo, IsActive or
 * UnauthorizedUserNavigation, then reads back the flags, counts and recorded paths. Every screen
 * and navigation service is created inside its test, so tests share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using Xunit;

namespace ValdaDor.Mobile.Tests.Platform
{
    public class BaseViewModelStateTests
    {
        /// <summary>
        /// Navigation result that reports success with no exception, so awaited navigation in the
        /// base completes at once.
        /// </summary>
        private sealed class Done : INavigationResult
        {
            public bool Success => true;
            public Exception Exception => null;
        }

        /// <summary>
        /// Navigation service that appends each name passed to NavigateAsync to Paths and answers
        /// every call with a completed, successful result; going back records nothing.
        /// </summary>
        private sealed class RecordingNavigationService : INavigationService
        {
            /// <summary>
            /// Names in call order; the authorisation test compares this list with the exact login
            /// path.
            /// </summary>
            public List<string> Paths { get; } = new List<string>();

            public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            {
                Paths.Add(name);
                return Task.FromResult<INavigationResult>(new Done());
            }

            public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
                => Task.FromResult<INavigationResult>(new Done());

            public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
                => Task.FromResult<INavigationResult>(new Done());

            /// <summary>
            /// Joins the recorded names under a leading slash, e.g. "LoginPage" then "HomePage"
            /// gives "/LoginPage/HomePage"; with nothing recorded it gives "/".
            /// </summary>
            public string GetNavigationUriPath() => "/" + string.Join("/", Paths);
        }

        /// <summary>
        /// Subclass that reaches the base's protected hooks: it counts view creation, lets a test
        /// swap in the creation work, and logs each status change.
        /// </summary>
        private sealed class ScreenViewModel : ValdaDorViewModelBase
        {
            public ScreenViewModel(INavigationService navigationService) : base(navigationService, null)
            {
            }

            /// <summary>
            /// Raised by OnViewCreated on each call, so a test can tell how many times set-up ran,
            /// whereas the base's OnCreatedCalled only says whether it ran.
            /// </summary>
            public int CreatedCount { get; private set; }
            /// <summary>
            /// Work run by OnViewCreated; it defaults to a completed task, and a test can replace
            /// it with one that throws to check that the base absorbs the failure.
            /// </summary>
            public Func<Task> OnCreated { get; set; } = () => Task.CompletedTask;
            /// <summary>
            /// One tuple per hook call, read while the hook runs, so it shows the flags exactly as
            /// the base had set them by then.
            /// </summary>
            public List<(LoadingStatus Status, bool Loading, bool Content)> StatusChanges { get; } = new List<(LoadingStatus, bool, bool)>();

            /// <summary>
            /// Write-only bridge to the base's protected IsActiveAction, the action run when the
            /// screen becomes active.
            /// </summary>
            public Action ActiveAction
            {
                set => IsActiveAction = value;
            }

            /// <summary>
            /// Falls back to "Screen" for null or empty, which is the title a new screen shows in
            /// A_new_screen_shows_its_content_and_a_missing_status_changes_nothing.
            /// </summary>
            public override void SetPageTitle(string pageTitle = "")
            {
                PageTitle = string.IsNullOrEmpty(pageTitle) ? "Screen" : pageTitle;
            }

            protected override Task OnViewCreated()
            {
                CreatedCount++;
                return OnCreated();
            }

            protected override void OnLoadingStatusChange()
            {
                StatusChanges.Add((CurrentStatus, IsLoadingVisible, IsContentVisible));
            }
        }

        /// <summary>
        /// Its status hook uses Seen, which is assigned only in this class's constructor body; if
        /// the base ran the hook while constructing, Seen would still be null and Add would throw.
        /// </summary>
        private sealed class HookUsesOwnMembersViewModel : ValdaDorViewModelBase
        {
            public HookUsesOwnMembersViewModel() : base(new RecordingNavigationService(), null)
            {
                // Assigned only after the base constructor has returned.
                Seen = new List<LoadingStatus>();
            }

            public List<LoadingStatus> Seen { get; }

            public override void SetPageTitle(string pageTitle = "")
            {
                PageTitle = pageTitle;
            }

            protected override void OnLoadingStatusChange()
            {
                Seen.Add(CurrentStatus);
            }
        }

        /// <summary>
        /// Builds a ScreenViewModel over the given navigation service, or over a new recording one
        /// when none is passed.
        /// </summary>
        private static ScreenViewModel newScreen(RecordingNavigationService navigation = null)
            => new ScreenViewModel(navigation ?? new RecordingNavigationService());

        /// <summary>
        /// Each row gives a status, then the expected IsLoadingVisible, IsContentVisible,
        /// IsNoContentVisible, IsRefreshing and IsBusy. For example, PullToRefresh keeps the
        /// content shown while refreshing and busy, whereas Loading hides the content and shows the
        /// loader.
        /// </summary>
        [Theory]
        [InlineData(LoadingStatus.Loading, true, false, false, false, true)]
        [InlineData(LoadingStatus.Started, true, false, false, false, true)]
        [InlineData(LoadingStatus.ShowContent, false, true, false, false, false)]
        [InlineData(LoadingStatus.Completed, false, true, false, false, false)]
        [InlineData(LoadingStatus.EmptySearch, false, true, false, false, false)]
        [InlineData(LoadingStatus.NoContent, false, false, true, false, false)]
        [InlineData(LoadingStatus.PullToRefresh, false, true, false, true, true)]
        [InlineData(LoadingStatus.SilentLoading, false, true, false, false, true)]
        public void Each_status_sets_every_flag_whatever_came_before(LoadingStatus status, bool loading, bool content, bool noContent, bool refreshing, bool busy)
        {
            // From each opposite starting point, so no flag of the previous status lingers.
            foreach (var previous in new[] { LoadingStatus.Loading, LoadingStatus.NoContent, LoadingStatus.PullToRefresh })
            {
                // A new screen for each pass, so each pass starts from exactly one previous
                // status.
                var screen = newScreen();
                screen.ChangeContentStatus(previous);

                screen.ChangeContentStatus(status);

                Assert.Equal(status, screen.CurrentStatus);
                Assert.Equal(loading, screen.IsLoadingVisible);
                Assert.Equal(content, screen.IsContentVisible);
                Assert.Equal(noContent, screen.IsNoContentVisible);
                Assert.Equal(refreshing, screen.IsRefreshing);
                Assert.Equal(busy, screen.IsBusy);
            }
        }

        [Fact]
        public void A_new_screen_shows_its_content_and_a_missing_status_changes_nothing()
        {
            // Straight after construction, before any status change, the base shows content and
            // hides the loader.
            var screen = newScreen();
            Assert.True(screen.IsContentVisible);
            Assert.False(screen.IsLoadingVisible);
            Assert.Equal("Screen", screen.PageTitle);
            Assert.True(screen.HasBackButton);
            Assert.True(screen.HasNavigationBar);

            // A null status is ignored: NoContent, set just before, stays current with its flag.
            screen.ChangeContentStatus(LoadingStatus.NoContent);
            screen.ChangeContentStatus(null);
            Assert.Equal(LoadingStatus.NoContent, screen.CurrentStatus);
            Assert.True(screen.IsNoContentVisible);

            // Called with no argument, the status becomes ShowContent, unlike the explicit null
            // above, which changed nothing.
            screen.ChangeContentStatus();
            Assert.Equal(LoadingStatus.ShowContent, screen.CurrentStatus);
        }

        [Fact]
        public void The_status_hook_runs_only_after_construction_so_it_may_use_the_view_models_own_members()
        {
            // Constructing must leave Seen empty: the base sets its starting ShowContent state
            // without calling the overridden hook.
            var screen = new HookUsesOwnMembersViewModel();
            Assert.Empty(screen.Seen);
            Assert.Equal(LoadingStatus.ShowContent, screen.CurrentStatus);
            Assert.True(screen.IsContentVisible);

            // The first change after construction is the first one the hook sees.
            screen.ChangeContentStatus(LoadingStatus.Loading);
            Assert.Equal(new[] { LoadingStatus.Loading }, screen.Seen);
        }

        [Fact]
        public void Pages_are_told_of_each_flag_change_and_the_status_hook_sees_the_new_flags()
        {
            var screen = newScreen();
            var changed = new List<string>();
            // Records every raised property name; the checks below need each name to appear, not
            // any order or count.
            screen.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            screen.ChangeContentStatus(LoadingStatus.Loading);

            Assert.Contains(nameof(ValdaDorViewModelBase.IsLoadingVisible), changed);
            Assert.Contains(nameof(ValdaDorViewModelBase.IsContentVisible), changed);
            Assert.Contains(nameof(ValdaDorViewModelBase.IsBusy), changed);
            Assert.Contains(nameof(ValdaDorViewModelBase.CurrentStatus), changed);
            // The last logged tuple has loading true and content false, so the hook ran after the
            // flags were updated.
            Assert.Equal((LoadingStatus.Loading, true, false), screen.StatusChanges[screen.StatusChanges.Count - 1]);
        }

        [Fact]
        public async Task The_view_is_set_up_once_and_a_failing_set_up_does_not_escape()
        {
            var screen = newScreen();
            // OnCreatedCalled is the base's own flag, separate from CreatedCount.
            Assert.False(screen.OnCreatedCalled);

            await screen.InvokedOnViewCreatedEvent();
            // The second call must not run OnViewCreated again, so CreatedCount stays at 1.
            await screen.InvokedOnViewCreatedEvent();
            Assert.True(screen.OnCreatedCalled);
            Assert.Equal(1, screen.CreatedCount);

            var failing = newScreen();
            // The replacement throws instead of returning a task; awaiting the event must still
            // complete, and the flag is set anyway.
            failing.OnCreated = () => throw new InvalidOperationException("set-up failed");
            await failing.InvokedOnViewCreatedEvent();
            Assert.True(failing.OnCreatedCalled);
        }

        [Fact]
        public void Navigation_parameters_follow_the_latest_arrival()
        {
            var screen = newScreen();
            // Before any arrival the parameters form an empty collection, not null.
            Assert.NotNull(screen.NavigationParameters);
            Assert.Empty(screen.NavigationParameters);

            var parameters = new NavigationParameters { { "Trip", 7 } };
            screen.OnNavigatedTo(parameters);
            Assert.Same(parameters, screen.NavigationParameters);

            // Arriving with null drops the earlier parameters, so "Trip" is gone.
            screen.OnNavigatedTo(null);
            Assert.False(screen.NavigationParameters.ContainsKey("Trip"));
        }

        [Fact]
        public void A_tab_runs_its_activation_each_time_it_becomes_selected()
        {
            var screen = newScreen();
            var activations = 0;
            screen.ActiveAction = () => activations++;

            // Setting true twice runs the action once, so it fires on the change to active, not on
            // each assignment.
            screen.IsActive = true;
            screen.IsActive = true;
            Assert.Equal(1, activations);

            // Deactivating and then activating again runs it a second time.
            screen.IsActive = false;
            screen.IsActive = true;
            Assert.Equal(2, activations);
        }

        [Fact]
        public async Task Only_a_refused_authorisation_sends_the_user_to_login()
        {
            var navigation = new RecordingNavigationService();
            var screen = newScreen(navigation);

            // A success, an offline failure and a null result each return false and navigate
            // nowhere.
            Assert.False(await screen.UnauthorizedUserNavigation(new ResultBase(true, false, "")));
            Assert.False(await screen.UnauthorizedUserNavigation(new ResultBase(false, false, "offline", FailureType.Offline)));
            Assert.False(await screen.UnauthorizedUserNavigation(null));
            Assert.Empty(navigation.Paths);

            // Only the OAuth authorisation failure returns true, and it navigates once, to the
            // absolute path of a navigation page holding LoginPage.
            Assert.True(await screen.UnauthorizedUserNavigation(new ResultBase(false, false, "expired", FailureType.OAuthAuthorizationException)));
            Assert.Equal(new[] { "/NavigationPage/LoginPage" }, navigation.Paths);
        }
    }
}
