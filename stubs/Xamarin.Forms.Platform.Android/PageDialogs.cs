// Stands in for the dialogs that the Android platform of Xamarin.Forms
// (Xamarin.Forms.Platform.Android) shows for Page.DisplayAlert and Page.DisplayActionSheet, and for
// the browser that Device.OpenUri starts. Nothing is shown on a headless host: each dialog is
// recorded in Shown and answered at once, as a user who dismisses it would (an alert gives false,
// an action sheet gives its cancel text), unless a test or host has set the next answer or the
// text of the next button to press.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public enum ShownDialogKind
    {
        Alert,
        ActionSheet
    }

    /// <summary>One alert or action sheet that a page showed, and the answer it got.</summary>
    public sealed class ShownDialog
    {
        public ShownDialogKind Kind { get; internal set; }
        public Page Page { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }
        public string Destruction { get; internal set; }
        public IReadOnlyList<string> Buttons { get; internal set; } = new string[0];

        /// <summary>For an alert, "true" or "false"; for an action sheet, the chosen text (or null).</summary>
        public string Answer { get; internal set; }
    }

    public static class PageDialogs
    {
        private static readonly object Gate = new object();
        private static readonly List<ShownDialog> ShownList = new List<ShownDialog>();
        private static readonly List<Uri> OpenedUriList = new List<Uri>();
        private static readonly object Subscriber = new object();
        private static bool _subscribed;
        private static bool? _nextAlertAnswer;
        private static string _nextAlertButton;
        private static string _nextActionSheetAnswer;
        private static bool _hasNextActionSheetAnswer;

        /// <summary>Every alert and action sheet shown since the last Clear, oldest first.</summary>
        public static IReadOnlyList<ShownDialog> Shown
        {
            get { lock (Gate) return ShownList.ToList(); }
        }

        /// <summary>Every uri that Device.OpenUri was asked to open since the last Clear.</summary>
        public static IReadOnlyList<Uri> OpenedUris
        {
            get { lock (Gate) return OpenedUriList.ToList(); }
        }

        /// <summary>Answer for the next alert only (true presses accept); null leaves it to the dismissing user.</summary>
        public static bool? NextAlertAnswer
        {
            get { lock (Gate) return _nextAlertAnswer; }
            set { lock (Gate) _nextAlertAnswer = value; }
        }

        /// <summary>Text of the button to press on the next alert only: its accept button gives true, any other false.</summary>
        public static string NextAlertButton
        {
            get { lock (Gate) return _nextAlertButton; }
            set { lock (Gate) _nextAlertButton = value; }
        }

        /// <summary>Text of the button to press on the next action sheet only; setting it overrides the dismissing user.</summary>
        public static string NextActionSheetAnswer
        {
            get { lock (Gate) return _nextActionSheetAnswer; }
            set
            {
                lock (Gate)
                {
                    _nextActionSheetAnswer = value;
                    _hasNextActionSheetAnswer = true;
                }
            }
        }

        /// <summary>Raised after a dialog has been recorded and answered.</summary>
        public static event Action<ShownDialog> DialogShown;

        public static void Clear()
        {
            lock (Gate)
            {
                ShownList.Clear();
                OpenedUriList.Clear();
                _nextAlertAnswer = null;
                _nextAlertButton = null;
                _nextActionSheetAnswer = null;
                _hasNextActionSheetAnswer = false;
            }
        }

        internal static void RecordOpenedUri(Uri uri)
        {
            lock (Gate) OpenedUriList.Add(uri);
        }

        internal static void Subscribe()
        {
            lock (Gate)
            {
                if (_subscribed)
                {
                    return;
                }

                _subscribed = true;
            }

            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, OnActionSheet);
        }

        private static void OnAlert(Page page, AlertArguments args)
        {
            bool answer;
            ShownDialog shown;
            lock (Gate)
            {
                answer = _nextAlertButton != null ? _nextAlertButton == args.Accept : _nextAlertAnswer ?? false;
                _nextAlertAnswer = null;
                _nextAlertButton = null;
                shown = new ShownDialog
                {
                    Kind = ShownDialogKind.Alert,
                    Page = page,
                    Title = args.Title,
                    Message = args.Message,
                    Accept = args.Accept,
                    Cancel = args.Cancel,
                    Answer = answer ? "true" : "false"
                };
                ShownList.Add(shown);
            }

            args.SetResult(answer);
            DialogShown?.Invoke(shown);
        }

        private static void OnActionSheet(Page page, ActionSheetArguments args)
        {
            string answer;
            ShownDialog shown;
            lock (Gate)
            {
                answer = _hasNextActionSheetAnswer ? _nextActionSheetAnswer : args.Cancel;
                _nextActionSheetAnswer = null;
                _hasNextActionSheetAnswer = false;
                shown = new ShownDialog
                {
                    Kind = ShownDialogKind.ActionSheet,
                    Page = page,
                    Title = args.Title,
                    Cancel = args.Cancel,
                    Destruction = args.Destruction,
                    Buttons = (args.Buttons ?? Enumerable.Empty<string>()).ToList(),
                    Answer = answer
                };
                ShownList.Add(shown);
            }

            args.SetResult(answer);
            DialogShown?.Invoke(shown);
        }
    }
}
