/*
 * Exercises the common library's static helpers one at a time: coded error messages and the error
 * log, the stop watch, equation tokens, debug log levels, the thread registry and time zone
 * conversion. Most of these helpers keep their settings in static members shared by the whole test
 * run. The tests that switch the culture or the time zone setting save the old value and put it
 * back in a finally block. The debug and error-log tests tag their entries with a fresh GUID or a
 * distinct device name, so entries from earlier runs in the same files do not disturb them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using RennoMex.CommonLib;
using RennoMex.DebugLib;
using Xunit;

namespace RennoMex.Tests
{
    public class CommonLibTests
    {
        [Fact]
        public void ErrorMessageFollowsLanguage()
        {
            // The expected text in the assert below is the device name, the coded text for the
            // error code in German, and ErrorInfo, joined by ": ".
            ErrorExeption error = new ErrorExeption { ErrorCode = ErrorCode.ErrIntTimeout, DeviceName = "CAM 1", ErrorInfo = "COM3" };
            // The English text is captured before Language changes; the NotEqual check below then
            // shows that Message is composed again on each read instead of being fixed when the
            // error was created.
            string english = error.Message;
            error.Language = ErrorLanguage.German;
            Assert.Equal("CAM 1: " + CodedErrors.GetErrorMessage(ErrorCode.ErrIntTimeout, ErrorLanguage.German) + ": COM3", error.Message);
            Assert.NotEqual(english, error.Message);
        }

        [Fact]
        public void ErrorLoggerReadsBackOnlyTheRange()
        {
            // The range starts one second back and ends one second ahead, so the entry's timestamp
            // falls inside it despite clock granularity.
            DateTime before = DateTime.Now.AddSeconds(-1);
            // ErrorInfo holds a line break; reading back the identical string shows that the log
            // keeps such an entry whole instead of splitting it.
            ErrorLogger.AppendErrorInfo(ErrorAction.Communication, new ErrorExeption { ErrorCode = ErrorCode.ErrIntCable, ErrorInfo = "line\nbreak" },
                DeviceTypeEnum.CAM, "CAM 7", "data");
            // Filtering on the device name separates this entry from the others the shared log
            // holds, and Last takes the newest if several match.
            var found = ErrorLogger.ReadErrorsOverview(before, DateTime.Now.AddSeconds(1), ErrorLanguage.English)
                .Where(e => e.Device == "CAM 7").ToList();
            Assert.NotEmpty(found);
            Assert.Equal("line\nbreak", found.Last().Info);
            Assert.Equal(CodedErrors.GetErrorMessage(ErrorCode.ErrIntCable, ErrorLanguage.English), found.Last().Error);
            // A one-day window that ends a day before the write must come back empty, so the log
            // is expected to hold no entries at all from that window.
            Assert.Empty(ErrorLogger.ReadErrorsOverview(before.AddDays(-2), before.AddDays(-1), ErrorLanguage.English));
        }

        [Fact]
        public void StopWatchSumsSpansUntilReset()
        {
            // A new watch starts at zero and counts only the time between Continue and Stop.
            StopWatch watch = new StopWatch();
            watch.Continue(); Thread.Sleep(30); watch.Stop();
            TimeSpan first = watch.ElapsedTimeSpan;
            // Sleeping while the watch is stopped must leave ElapsedTimeSpan unchanged.
            Thread.Sleep(30);
            Assert.Equal(first, watch.ElapsedTimeSpan);
            watch.Continue(); Thread.Sleep(30); watch.Stop();
            // The second span is added to the first, with 5 ms of slack for Sleep's timer
            // resolution: if the first span is 31 ms, the total must reach at least 56 ms.
            Assert.True(watch.ElapsedTimeSpan.TotalMilliseconds >= first.TotalMilliseconds + 25);
            // Reset drops the accumulated sum back to zero.
            watch.Reset();
            Assert.Equal(TimeSpan.Zero, watch.ElapsedTimeSpan);
        }

        [Fact]
        public void MathEquationCalculatesParametersAndRejectsUnknownText()
        {
            // Parameters are found in the text by ShortDescr, and their NumericValue is read when
            // Calculate runs.
            var parameters = new Collection<EquationParameter>
            {
                new EquationParameter { ShortDescr = "U", ParameterId = 1, NumericValue = 230 },
                new EquationParameter { ShortDescr = "I", ParameterId = 2, NumericValue = 2 }
            };
            // Each token's Position is where the next scan begins, so chaining the positions walks
            // "U*I" as parameter, operator, parameter.
            EquationToken u = EquationToken.GetNextToken(0, "U*I", parameters);
            EquationToken times = EquationToken.GetNextToken(u.Position, "U*I", parameters);
            EquationToken i = EquationToken.GetNextToken(times.Position, "U*I", parameters);
            Assert.Equal(TokenType.Parameter, u.Type);
            Assert.Equal(TokenType.Multiplication, times.Type);
            // The tree is assembled by hand: the multiplication token takes its operands as
            // children, left operand first.
            times.ChildTokens.Add(u);
            times.ChildTokens.Add(i);
            parameters[1].NumericValue = 3;
            Assert.Equal(690, times.Calculate(parameters));
            // '#' is neither a parameter, a number nor an operator, so tokenizing it throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => EquationToken.GetNextToken(0, "#+1", parameters));

            // A number keeps its decimal dot where the machine's culture writes a comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses the comma as its decimal mark, so a culture-dependent parse
            // of "1.5" would not give 1.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, EquationToken.GetNextToken(0, "1.5", parameters).TokenValue);
            }
            finally
            {
                // The thread's culture is put back even when the assert fails, so later tests on
                // this thread keep it.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DebugInfoWritesOnlyAtOrBelowItsLevel()
        {
            // The application directories are created first so that DebugPath exists when the log
            // file is written and then read.
            AnalyzerPath.CreateAplicationDirectories();
            string file = AnalyzerPath.DebugPath + "\\DebugLogger.txt";
            // With the level at DebugMin, an entry marked DebugMin passes and an entry marked
            // DebugMax is dropped.
            DebugInfo.DebugLevel = (int)DebugLevelType.DebugMin;
            // The file keeps growing across runs, so a fresh GUID marks this run's two lines.
            string mark = Guid.NewGuid().ToString();
            DebugInfo.AppendDebugInfo(mark + " min", DebugLevelType.DebugMin);
            DebugInfo.AppendDebugInfo(mark + " max", DebugLevelType.DebugMax);
            string text = File.ReadAllText(file);
            Assert.Contains(mark + " min", text);
            Assert.DoesNotContain(mark + " max", text);
        }

        [Fact]
        public void ThreadRegistryServesTwoThreadsAtOnce()
        {
            // The bus worker registers itself while the window thread does (MainForm's load).
            Exception failure = null;
            // Both threads run this delegate, each saving an entry and reading the whole list 500
            // times, so saves and reads from the two threads overlap.
            ThreadStart register = () =>
            {
                try
                {
                    for (int i = 0; i < 500; i++)
                    {
                        new ThreadRegistry(i, Thread.CurrentThread.Name).SaveToRegistry();
                        ThreadRegistry.DetermineThreadListFromRegistry();
                    }
                }
                catch (Exception e)
                {
                    // The exception is kept for the test thread, because an assertion thrown on a
                    // worker thread would not fail the test.
                    failure = e;
                }
            };
            // Each registration stores Thread.CurrentThread.Name, so these names are what the
            // final list must contain.
            Thread worker = new Thread(register) { Name = "ComThread" };
            Thread window = new Thread(register) { Name = "AppThread" };
            worker.Start();
            window.Start();
            // Both threads are joined before the asserts, so every registration has finished.
            worker.Join();
            window.Join();
            Assert.Null(failure);
            // Intersect ignores other registered threads and duplicate entries, and OrderBy makes
            // the comparison independent of the list's order.
            Assert.Equal(new[] { "AppThread", "ComThread" }, ThreadRegistry.DetermineThreadListFromRegistry().Select(t => t.Name).Intersect(new[] { "AppThread", "ComThread" }).OrderBy(n => n));
        }

        [Fact]
        public void TimeZoneConversionFollowsSetting()
        {
            DateTime utc = new DateTime(2024, 7, 1, 12, 0, 0, DateTimeKind.Utc);
            // The static setting is saved here and restored in finally, so the switch to UTC and
            // local time does not carry over to other tests.
            TimeZoneType saved = TimeZoneClass.TimeZoneSetting;
            try
            {
                TimeZoneClass.TimeZoneSetting = TimeZoneType.Utc;
                // With the Utc setting, GetLocalTime returns its input unchanged; with LocalTime
                // it matches the framework's ToLocalTime.
                Assert.Equal(utc, TimeZoneClass.GetLocalTime(utc));
                TimeZoneClass.TimeZoneSetting = TimeZoneType.LocalTime;
                Assert.Equal(utc.ToLocalTime(), TimeZoneClass.GetLocalTime(utc));
                // Converting to a timestamp and back must give the same UTC value.
                Assert.Equal(utc, TimeZoneClass.GetDateTimeFromTimeStamp(TimeZoneClass.GetTimeStampFromDateTime(utc)));
                // 900 seconds makes a 15-minute grid; 12:13 lands on 12:15, which is both the
                // nearest and the next boundary.
                Assert.Equal(new DateTime(2024, 7, 1, 12, 15, 0), TimeZoneClass.RoundToInterval(new DateTime(2024, 7, 1, 12, 13, 0), 900));
            }
            finally
            {
                TimeZoneClass.TimeZoneSetting = saved;
            }
        }
    }
}
