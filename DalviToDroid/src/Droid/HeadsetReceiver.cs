using Android.Bluetooth;
using Android.Content;
using SyneTec.Services;
using Xamarin.Forms;

namespace DalviTo.Droid
{
    /// <summary>
    /// Follows headset changes while MainActivity is in the foreground: a wired plug's state, and
    /// Bluetooth links connecting or disconnecting.
    /// </summary>
    public class HeadsetReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var service = DependencyService.Resolve<IProximityService>();
            if (service == null)
                return;

            switch (intent.Action)
            {
                case "android.intent.action.HEADSET_PLUG":
                    // The state extra is 1 when a headset is plugged in and 0 when it is pulled out.
                    int state = intent.GetIntExtra("state", -1);
                    if (state == 1)
                        service.Headset = IProximityService.HeadsetMode.Wired;
                    else if (state == 0)
                        service.Headset = IProximityService.HeadsetMode.None;
                    break;
                case BluetoothDevice.ActionAclConnected:
                    service.Headset = IProximityService.HeadsetMode.Bluetooth;
                    break;
                case BluetoothDevice.ActionAclDisconnected:
                    service.Headset = IProximityService.HeadsetMode.None;
                    break;
            }
        }
    }
}
