using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using RennoMex.CommonLib;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("RennoMex.Tests.SettingsKeeper", "RennoMex.Tests")]

namespace RennoMex.Tests
{
    /// <summary>
    /// Runs the tests as xunit does and leaves the program's settings files (language, interface,
    /// data server, database, the interfaces' XML files) as it found them. They are put back before
    /// the run reports its end, since the test host may be ended right after.
    /// </summary>
    public class SettingsKeeper : XunitTestFramework
    {
        public SettingsKeeper(IMessageSink messageSink)
            : base(messageSink)
        {
        }

        protected override ITestFrameworkExecutor CreateExecutor(AssemblyName assemblyName)
        {
            return new Executor(assemblyName, SourceInformationProvider, DiagnosticMessageSink);
        }

        private class Executor : XunitTestFrameworkExecutor
        {
            public Executor(AssemblyName assemblyName, ISourceInformationProvider sourceInformationProvider, IMessageSink diagnosticMessageSink)
                : base(assemblyName, sourceInformationProvider, diagnosticMessageSink)
            {
            }

            protected override async void RunTestCases(IEnumerable<IXunitTestCase> testCases, IMessageSink executionMessageSink, ITestFrameworkExecutionOptions executionOptions)
            {
                using (Runner runner = new Runner(TestAssembly, testCases, DiagnosticMessageSink, executionMessageSink, executionOptions))
                    await runner.RunAsync();
            }
        }

        private class Runner : XunitTestAssemblyRunner
        {
            private readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();

            public Runner(ITestAssembly testAssembly, IEnumerable<IXunitTestCase> testCases, IMessageSink diagnosticMessageSink, IMessageSink executionMessageSink, ITestFrameworkExecutionOptions executionOptions)
                : base(testAssembly, testCases, diagnosticMessageSink, executionMessageSink, executionOptions)
            {
            }

            protected override Task AfterTestAssemblyStartingAsync()
            {
                // The program creates its folders at its start (Program.Main); the tests rely on them.
                AnalyzerPath.CreateAplicationDirectories();
                foreach (string file in Directory.GetFiles(AnalyzerPath.SettingsPath))
                    saved[file] = File.ReadAllBytes(file);
                return base.AfterTestAssemblyStartingAsync();
            }

            protected override Task BeforeTestAssemblyFinishedAsync()
            {
                foreach (string file in Directory.GetFiles(AnalyzerPath.SettingsPath))
                    if (!saved.ContainsKey(file))
                        File.Delete(file);
                foreach (KeyValuePair<string, byte[]> file in saved)
                    File.WriteAllBytes(file.Key, file.Value);
                return base.BeforeTestAssemblyFinishedAsync();
            }
        }
    }
}
