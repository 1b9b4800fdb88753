/*
 * Takes log text at four levels; DebugLog passes its messages here.
 */
namespace SyneTec.Services
{
    public interface IDebugLog
    {
        void Debug(string output);
        void Error(string output);
        void Info(string output);
        void Warn(string output);
    }
}
