/*
 * Turns blocking of the device's sleep mode on or off.
 */
namespace SyneTec.Services
{
    public interface ISleepModeHandler
    {
        void BlockSleepMode(bool blockSleepMode);
    }
}
