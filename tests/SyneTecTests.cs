/*
 * Exercises the SyneTec helpers: the LocalSettings store, the static DebugLog front end, the
 * tick-count elapsed-time extensions and hex formatting. The DebugLog tests send output into
 * CapturedLog through DebugLog.Init. They reset it with Init(null) afterwards, so later tests log
 * nowhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyneTec;
using SyneTec.Services;
using Xunit;

namespace Tests
{
    public class SyneTecTests
    {
        /// <summary>
        /// Stores each call as one line tagged with a level letter. A test can then check both
        /// which DebugLog method was used and the text it passed.
        /// </summary>
        class CapturedLog : IDebugLog
        {
            public List<string> Lines { get; } = new List<string>();
            public void Debug(string output) => Lines.Add("D " + output);
            public void Error(string output) => Lines.Add("E " + output);
            public void Info(string output) => Lines.Add("I " + output);
            public void Warn(string output) => Lines.Add("W " + output);
        }

        [Fact]
        public void Local_settings_save_and_load_each_type()
        {
            var settings = new LocalSettings();
            settings.SaveSetting("tests.int", 42);
            settings.SaveSetting("tests.long", 1L << 40);
            settings.SaveSetting("tests.bool", true);
            settings.SaveSetting("tests.string", "first");
            // Saving the same name twice keeps the second value, which is checked below as
            // "second".
            settings.SaveSetting("tests.string", "second");
            settings.SaveSetting("tests.float", 2.5f);

            Assert.Equal(42, settings.LoadSettingInt("tests.int", 0));
            Assert.Equal(1L << 40, settings.LoadSettingLong("tests.long", 0));
            Assert.True(settings.LoadSettingBool("tests.bool", false));
            Assert.Equal("second", settings.LoadSettingString("tests.string", null));
            Assert.Equal(2.5f, settings.LoadSettingFloat("tests.float", 0));
            // On Linux, /proc/self/fd lists this process's open descriptors. None of them may link
            // to settings.db, so the store must not keep its file open after the calls return.
            Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), fd => new FileInfo(fd).LinkTarget?.EndsWith("settings.db") == true);
        }

        [Fact]
        public void Local_settings_give_the_default_for_missing_or_unparsable_names()
        {
            var settings = new LocalSettings();
            settings.SaveSetting("tests.word", "seven");

            Assert.Equal(-1, settings.LoadSettingInt("tests.word", -1));
            Assert.Equal(-1L, settings.LoadSettingLong("tests.word", -1));
            // "seven" parses as neither a number nor a bool, so each typed load returns its
            // default. The bool default is true, so a wrong false result would fail the test.
            Assert.True(settings.LoadSettingBool("tests.word", true));
            Assert.Equal(-1f, settings.LoadSettingFloat("tests.word", -1));
            Assert.Equal("none", settings.LoadSettingString("tests.missing", "none"));
        }

        [Fact]
        public void Debug_log_prefixes_the_caller_frames()
        {
            var log = new CapturedLog();
            DebugLog.Init(log);
            DebugLog.Warn("low battery");
            DebugLog.Init(null);

            // The message starts with the calling method's name in brackets, followed by a second
            // bracketed part, and ends with a colon and the text.
            Assert.StartsWith("W [Debug_log_prefixes_the_caller_frames][", log.Lines[0]);
            Assert.EndsWith(": low battery", log.Lines[0]);
        }

        [Fact]
        public void Debug_log_writes_the_inner_exception_chain_and_is_silent_without_a_logger()
        {
            var log = new CapturedLog();
            DebugLog.Init(log);
            DebugLog.Error(new InvalidOperationException("outer", new Exception("middle", new Exception("inner"))));
            DebugLog.Init(null);
            // With the logger cleared, neither call may add a line or throw, and Assert.Single
            // below relies on that.
            DebugLog.Error(new Exception("unseen"));
            DebugLog.Info("unseen");

            Assert.Single(log.Lines);
            Assert.Contains("Type: System.InvalidOperationException Message: outer\nInner Exception: middle\nInner Exception: inner\nStack Trace: ", log.Lines[0]);
        }

        [Fact]
        public void Elapsed_time_counts_across_the_tick_wrap()
        {
            int before, started, elapsed, after;
            do
            {
                // Masking clears the sign bit, which keeps ticks between 0 and int.MaxValue. The
                // loop repeats until no tick passed inside the block, so started is exactly 10
                // ticks ahead of the time ElapsedTime saw.
                before = Environment.TickCount & int.MaxValue;
                started = before + 10;
                elapsed = started.ElapsedTime();
                after = Environment.TickCount & int.MaxValue;
            } while (before != after);

            // A start 10 ticks in the future reads as a wrap of the counter: -10 masked to 31 bits
            // is int.MaxValue - 9.
            Assert.Equal(int.MaxValue - 9, elapsed);
            Assert.True(started.HasElapsed(int.MaxValue - 9));
            // A limit equal to the elapsed time counts as elapsed, while any larger limit does
            // not.
            Assert.False(started.HasElapsed(int.MaxValue));
            Assert.True((before - 50).HasElapsed(50));
            Assert.False(before.HasElapsed(60000));
        }

        [Fact]
        public void To_hex_in_both_cases()
        {
            var bytes = new byte[] { 0xAB, 0x01, 0xF0 };
            // The bool argument chooses between upper-case and lower-case digits.
            Assert.Equal("AB01F0", bytes.ToHex(true));
            Assert.Equal("ab01f0", bytes.ToHex(false));
        }
    }
}
