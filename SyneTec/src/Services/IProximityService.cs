/*
 * Exposes proximity sensing and headset state, with an enable flag and callbacks for proximity and
 * headset mode changes.
 */
using System;
namespace SyneTec.Services
{
    public interface IProximityService
    {
        enum HeadsetMode
        {
            None,
            Wired,
            Bluetooth
        }

        Action<HeadsetMode> OnHeadsetChanged { set; get; }

        Action<bool> OnProximityChanged { set; get; }

        bool Enabled { get; set; }

        HeadsetMode Headset { get; set; }
    }
}
