/*
 * A Xamarin.Forms StackLayout whose constructor loads its XAML, starts a background lookup of one
 * operator-specific flag, then passes groups of accessor lambdas over a SearchFlightsContext to
 * the BuildTicketGroup, BuildFlightConnection and BuildSegmentGuid methods. Each group pairs
 * guarded getters, which return a value plus a found flag, with setters that quietly do nothing on
 * a missing context and with selectors that return the context or one of its members. The calendar
 * event handlers pass their arguments, the template's Context and DatesBarChartData on to
 * CalendarActions, so these must be set before the calendar raises events.
 */
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using ValdaDor.Mobile.Services.Extensions;
using Xamarin.Forms;
using ValdaDor.Mobile.Services;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Templates.Constructions.Bindables;
using ValdaDor.Mobile.Services.Abstractions;
using Prism.Ioc;
using System.ComponentModel;
using ValdaDor.Mobile.Templates.Validators;
using ValdaDor.Mobile.Platform.Extensions;
using ValdaDor.Mobile.Platform.Models.Localization;
using Xamarin.Essentials;
using ValdaDor.Mobile.Platform.Models.DataModels;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.Messages;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.ContextModels;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Repositories.Cached.Abstractions;
using ValdaDor.Mobile.Platform.Services.Abstractions;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultiCityFlightSearchTemplate : StackLayout
    {
        #region Dependecies

        /// <summary>
        /// Like the other dependencies, this is resolved from the shared container when fields are
        /// initialized, before the constructor body runs.
        /// </summary>
        private IRestVersionService _restVersionService = ServiceLocator.Container.Resolve<IRestVersionService>();

        private readonly ISnackBarService _snackBarService = ServiceLocator.Container.Resolve<ISnackBarService>();

        private readonly ILocalizationService _localizationService = ServiceLocator.Container.Resolve<ILocalizationService>();

        private readonly ILoadingService _loadingService = ServiceLocator.Container.Resolve<ILoadingService>();

        private readonly ICommonDataService _commonDataService = ServiceLocator.Container.Resolve<ICommonDataService>();

        private readonly ICachedDateBarChartService _cachedDateBarChartService = ServiceLocator.Container.Resolve<ICachedDateBarChartService>();

        private readonly IAppSettingsService _appSettingsService = ServiceLocator.Container.Resolve<IAppSettingsService>();

        #endregion


        #region Properties

        // Local properties

        public List<DatesBarChartDate> DatesBarChartData { get; set; }

        #endregion


        #region Constructors
        private readonly object _uiLock = new object();

        public MultiCityFlightSearchTemplate()
        {
            InitializeComponent();

            // The constructor neither awaits nor blocks on this task, so construction goes on
            // while the lookup runs, and the bool it returns is discarded.
            Task.Run(async () =>
            {
                await EnableRestServiceVersionAsync();
            }).ConfigureAwait(false);

            // Ticket group getter: a non-null context yields (TicketGroup, true) and a null
            // context yields (default, false), so callers can tell a missing context from a null
            // member.
            BuildTicketGroup((context) =>
            {
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    return (ticketGroup: localContext.TicketGroup, true);
                }

                return (default, false);
            },
            (context, ticketGroup) =>
            {
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    localContext.TicketGroup = ticketGroup;
                }
            },
            (context) =>
            {
                // Identity selector; the Build methods receive the context itself through these.
                return context;
            }, (context) =>
            {
                // Walks context, then the ValidatableObject, then its Value, and reports false at
                // the first null link; for example a TicketGroup whose Value is null gives (null,
                // false).
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    ValidatableObject<TicketGroup> ticketGroup = localContext.TicketGroup;
                    if (ticketGroup != null)
                    {
                        TicketGroup localTicketGroup = ticketGroup.Value;
                        if (localTicketGroup != null)
                        {
                            return (displayValue: localTicketGroup.DisplayValue, true);
                        }
                    }
                }

                return (default, false);
            }, (context, displayValue) =>
            {
                // Same null-guarded walk as the getter above, so a display value is only stored
                // when a TicketGroup value already exists.
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    ValidatableObject<TicketGroup> ticketGroup = localContext.TicketGroup;
                    if (ticketGroup != null)
                    {
                        TicketGroup localTicketGroup = ticketGroup.Value;
                        if (localTicketGroup != null)
                        {
                            localTicketGroup.DisplayValue = displayValue;
                        }
                    }
                }
            },
            (context) =>
            {
                return context;
            }, (context) =>
            {
                // Unlike the guarded accessors, these two dereference directly: a null context
                // throws NullReferenceException, and the next one also throws when TicketGroup
                // itself is null.
                return context.TicketGroup;
            },
            (context) =>
            {
                return context.TicketGroup.Value;
            }, (context) =>
            {
                // Validation command getter; here only the context and the ValidatableObject must
                // exist, and its Value may be null.
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    ValidatableObject<TicketGroup> ticketGroup = localContext.TicketGroup;
                    if (ticketGroup != null)
                    {
                        return (command: ticketGroup.ValidationCommand, true);
                    }
                }

                return (default, false);
            }, (context, command) =>
            {
                // The command is stored on the ValidatableObject, not on the TicketGroup value, so
                // it survives replacing Value but not replacing TicketGroup.
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    ValidatableObject<TicketGroup> ticketGroup = localContext.TicketGroup;
                    if (ticketGroup != null)
                    {
                        ticketGroup.ValidationCommand = command;
                    }
                }
            }, (context) =>
            {
                return context;
            }, (context) =>
            {
                return context.TicketGroup;
            }, new TicketGroupValidator());


            BuildFlightConnection((context) =>
            {
                // Returns the connection's Index only when context, ValidatableObject and Value
                // are all present, and (default, false) otherwise.
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    ValidatableObject<FlightConnection> flightConnection = localContext.FlightConnection;
                    if (flightConnection != null)
                    {
                        FlightConnection localFlightConnection = flightConnection.Value;
                        if (localFlightConnection != null)
                        {
                            return (index: localFlightConnection.Index, true);
                        }
                    }
                }

                return (default, false);
            },
            (context) =>
            {
                return context;
            }, (context) =>
            {
                // Unguarded selectors; a null context, or a null FlightConnection for the second
                // one, throws.
                return context.FlightConnection;
            },
            (context) =>
            {
                return context.FlightConnection.Value;
            }, (context) =>
            {
                // Gets or sets the whole ValidatableObject rather than its Value, guarded only on
                // the context.
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    return (flightConnection: localContext.FlightConnection, true);
                }

                return (default, false);
            }, (context, flightConnection) =>
            {
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    localContext.FlightConnection = flightConnection;
                }
            }, (context) =>
            {
                return context;
            });

            // Segment GUID accessors follow the same pattern: tuple with a found flag for reads
            // and a skipped write when the context is null.
            BuildSegmentGuid((context) =>
            {
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    return (segmentGuid: localContext.SegmentGuid, true);
                }

                return (default, false);
            }, (context, segmentGuid) =>
            {
                SearchFlightsContext localContext = context;
                if (context != null)
                {
                    localContext.SegmentGuid = segmentGuid;
                }
            }, (context) =>
            {
                return context;
            });
        }

        #endregion


        #region Gets/Sets (Backing Fields etc)


        #endregion


        #region Event Handlers

        /// <summary>
        /// Each handler passes its sender and arguments, together with the template's Context, to
        /// CalendarActions.
        /// </summary>
        private void FromDateSaleFare_ValueChanged(object sender, ValueEventArgs e)
        {
            CalendarActions.ValueChanged(sender, e, Context);
        }

        private void FromDateSaleFare_SetDateBarChartEvents(object sender, EventArgs e)
        {
            // The bar-chart data goes through as it stands, even when it is still null.
            CalendarActions.SetDateBarChartEvents(sender, e, Context, DatesBarChartData);
        }

        private void FromDateSaleFare_SetDateBarChartEventsForTeleportationDays(object sender, EventArgs e)
        {
            CalendarActions.SetDateBarChartEventsForTeleportationDays(sender, e, Context, DatesBarChartData);
        }
        #endregion


        #region Methods

        /// <summary>
        /// Passes a value factory to EnsureCommonDataExistsAsync together with a key, a 60-second
        /// time span and parameterized set to true; the result is the bool that call returns.
        /// </summary>
        public async Task<bool> EnableRestServiceVersionAsync()
        {
            return await _commonDataService.EnsureCommonDataExistsAsync(async () =>
            {
                // The operator id from app settings selects which REST version record is fetched.
                RestVersion restVersion = await _restVersionService.GetAsync(operatorId: _appSettingsService.OperatorId);

                // GetValueOrDefault turns a missing scheduler flag into false.
                return restVersion.CurrencyAndExchangeRateSchedulerEnabled.GetValueOrDefault();
            },
            string.Format($"{nameof(MultiCityFlightSearchTemplate)}{nameof(EnableRestServiceVersionAsync)}{{0}}", _appSettingsService.OperatorId),
            timeSpan: TimeSpan.FromSeconds(60),
            parameterized: true);
        }

        #endregion
    }
}
