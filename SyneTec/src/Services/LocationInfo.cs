using System;
using Xamarin.Essentials;

namespace SyneTec.Services
{
    /// <summary>
    /// Pairs a location with the time it was recorded so callers can judge how stale it is.
    /// </summary>
    public class LocationInfo
    {
        public Location Location { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
