// Stand-in for Android.Media and Android.Bluetooth in Xamarin.Android: the audio service with its
// output devices, and the Bluetooth adapter with its headset profile, as the host's part sets them.
using System.Collections.Generic;

namespace Android.Media
{
    public enum GetDevicesTargets
    {
        Inputs = 1,
        Outputs = 2,
    }

    public enum AudioDeviceType
    {
        BuiltinSpeaker = 2,
        WiredHeadset = 3,
        BluetoothSco = 7,
        UsbHeadset = 22,
    }

    public class AudioDeviceInfo : Java.Lang.Object
    {
        public AudioDeviceInfo(AudioDeviceType type)
        {
            Type = type;
        }

        public AudioDeviceType Type { get; }
    }

    public class AudioManager : Java.Lang.Object
    {
        public bool WiredHeadsetOn { get; set; }

        public List<AudioDeviceInfo> Outputs { get; } = new List<AudioDeviceInfo> { new AudioDeviceInfo(AudioDeviceType.BuiltinSpeaker) };

        /// <summary>
        /// Only the host-set outputs come back; asking for inputs alone gives an empty array,
        /// whereas Android lists the input devices.
        /// </summary>
        public AudioDeviceInfo[] GetDevices(GetDevicesTargets flags) =>
            flags.HasFlag(GetDevicesTargets.Outputs) ? Outputs.ToArray() : new AudioDeviceInfo[0];
    }
}

namespace Android.Bluetooth
{
    public enum ProfileType
    {
        Headset = 1,
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ActionAclDisconnectRequested = "android.bluetooth.device.action.ACL_DISCONNECT_REQUESTED";
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public ProfileState HeadsetState { get; set; }

        /// <summary>
        /// Any profile but Headset reports Disconnected here, whereas Android gives that profile's
        /// real state.
        /// </summary>
        public ProfileState GetProfileConnectionState(ProfileType profile) =>
            profile == ProfileType.Headset ? HeadsetState : ProfileState.Disconnected;
    }

    public class BluetoothManager : Java.Lang.Object
    {
        /// <summary>
        /// Null on a device without Bluetooth.
        /// </summary>
        public BluetoothAdapter Adapter { get; set; } = new BluetoothAdapter();
    }
}
