/*
 * A span of time; all three values are nullable, so any may be absent.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    public class Schedule
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? Duration { get; set; }
    }
}
