using System;
using System.Text;

namespace SyneTec
{
    public static class Extensions
    {
        /// <summary>
        /// Returns true if the current tick count has elapsed the initial tick count by the specified length
        /// </summary>
        /// <returns><c>true</c> if has elapsed the specified self length; otherwise, <c>false</c>.</returns>
        /// <param name="started">Self.</param>
        /// <param name="length">Length.</param>
        public static bool HasElapsed(this int started, int length)
        {
            var elapsed = started.ElapsedTime();
            return elapsed >= length;
        }

        const Int32 maxTick = 0x7fffffff;

        /// <summary>
        /// Returns the amount of time passed between the current tick count and the initial tick count.
        /// This method takes environment tick values that could have rolled over between the two values and corrects for it.
        /// </summary>
        /// <returns>The time.</returns>
        /// <param name="started">Started.</param>
        public static int ElapsedTime(this int started)
        {
            // Masking clears the sign bit, so a negative TickCount is treated as its low 31 bits
            // and both values lie in 0..0x7fffffff.
            started = (started & maxTick);
            var current = (Environment.TickCount & maxTick);

            int returnVal;

            // Check for overflow
            if (started > current)
            {
                // A start above the current tick means the counter wrapped between the two reads;
                // the step from maxTick back to 0 counts as one tick, so started = 0x7ffffff0 and
                // current = 5 give 5 + 0xf + 1 = 21.
                returnVal = (current + (maxTick - started) + 1);
            }
            else
            {
                returnVal = (current - started);
            }

            return returnVal;
        }



        /// <summary>
        /// Converts a byte array to a hex string.
        /// </summary>
        /// <returns>The hex.</returns>
        /// <param name="bytes">Bytes.</param>
        /// <param name="upperCase">If set to <c>true</c> upper case.</param>
        public static string ToHex(this byte[] bytes, bool upperCase)
        {
            // The capacity is two characters per byte. A null array throws; an empty array returns
            // an empty string.
            StringBuilder result = new StringBuilder(bytes.Length * 2);

            for (int i = 0; i < bytes.Length; i++)
                result.Append(bytes[i].ToString(upperCase ? "X2" : "x2"));

            return result.ToString();
        }
    }
}
