using System;
using SyneTec.Services;

namespace DalviTo.Droid.Services
{
    public class ProximityService : IProximityService
    {
        private IProximityService.HeadsetMode _headset;

        public Action<IProximityService.HeadsetMode> OnHeadsetChanged { get; set; }

        public Action<bool> OnProximityChanged { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Setting a new value calls OnHeadsetChanged with it; setting the same value again does
        /// not.
        /// </summary>
        public IProximityService.HeadsetMode Headset
        {
            get => _headset;
            set
            {
                if (_headset == value)
                    return;
                _headset = value;
                OnHeadsetChanged?.Invoke(value);
            }
        }
    }
}
