/*
 * Keeps a last known location per user id, with a callback for updates.
 */
using System;

namespace SyneTec.Services
{
    public interface ILocationStore
    {
        LocationInfo GetLastKnownLocation(long userId);

        Action<long, LocationInfo> OnLocationUpdated { get; set; }

        void SetLocation(long userId, LocationInfo location);
    }
}
