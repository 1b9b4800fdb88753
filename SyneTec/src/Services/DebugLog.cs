using System;

namespace SyneTec.Services
{
    /// <summary>
    /// Wrapper for debugging settings
    /// </summary>
    public static class DebugLog
    {
        /// <summary>
        /// Init stores one shared logger for the whole process; a later call replaces it, and null
        /// silences logging.
        /// </summary>
        static public void Init(IDebugLog l)
        {
            logger = l;
        }

        /// <summary>
        /// Retrieves the current frame of where it is being called from,
        /// by first going two frames beyond the Log call, and then appends the next two frames to get an
        /// idea of where the Log call has come from
        /// </summary>
        /// <returns>A stack from method A -> method B -> method C</returns>
        static string GetStackFrame()
        {
            string _returnFrame = string.Empty;
            try
            {
                var stack = new System.Diagnostics.StackTrace();
                var frameIndex = 2;
                var callCount = 0;
                // Frame 0 is this method and frame 1 is the public Debug/Error/Info/Warn wrapper,
                // so index 2 is the caller. At most three frames are taken, giving "[A][B][C]".
                while (stack.FrameCount > frameIndex && callCount < 3)
                {
                    _returnFrame = string.Format("{0}[{1}]", _returnFrame, stack.GetFrame(frameIndex).GetMethod().Name);
                    callCount++;
                    frameIndex++;
                }
            }
            catch
            {
            }

            return _returnFrame;
        }

        public static void Debug(string output)
        {
            logger?.Debug(GetStackFrame() + ": " + output);
        }

        public static void Error(string output)
        {
            logger?.Error(GetStackFrame() + ": " + output);
        }

        public static void Error(Exception ex)
        {
            // Until Init is called, every log call is a no-op; this early return also skips
            // building the exception text.
            if (logger == null)
                return;

            var exOut = string.Format("Exception - Type: {0} Message: {1}", ex.GetType(), ex.Message);

            var inner = ex.InnerException;
            // Only the messages of the inner chain are kept, in order from outermost to innermost;
            // the stack trace is the outermost exception's alone.
            while (inner != null)
            {
                exOut += "\nInner Exception: " + inner.Message;
                inner = inner.InnerException;
            }

            exOut += "\nStack Trace: " + ex.StackTrace;

            logger?.Error(GetStackFrame() + ": " + exOut);
        }

        public static void Info(string output)
        {
            logger?.Info(GetStackFrame() + ": " + output);
        }

        public static void Warn(string output)
        {
            logger?.Warn(GetStackFrame() + ": " + output);
        }

        private static IDebugLog logger;
    }
}
