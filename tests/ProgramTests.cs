/*
 * Runs the built SetIPMasEM program as a separate dotnet process inside a fresh temp folder and
 * checks how it rewrites ModuleList.dat there. Each case seeds the file or leaves it absent, runs
 * the program, requires exit code zero, then compares the entire file text.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SetIPMasEM.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Expected line: the cases show it replacing a 0-flagged line in place, appended when
        /// missing, with CRLF endings and a missing final newline kept.
        /// </summary>
        const string Enabled = "PestModule.dll 0x00000003 0x00000100 1 IPM Module v.0.1";

        [Theory]
        [InlineData(null, Enabled + "\n")]
        [InlineData("A.dll 1\nB.dll 2\n", "A.dll 1\nB.dll 2\n" + Enabled + "\n")]
        [InlineData("A.dll 1\nPestModule.dll 0x00000003 0x00000100 0 IPM Module v.0.1\nB.dll 2\n",
            "A.dll 1\n" + Enabled + "\nB.dll 2\n")]
        [InlineData("A.dll 1\r\n" + Enabled + "\r\nB.dll 2", "A.dll 1\r\n" + Enabled + "\r\nB.dll 2")]
        public void EnablesPestModuleInModuleList(string before, string after)
        {
            String folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            foreach (String name in new[] { "SetIPMasEM.dll", "SetIPMasEM.runtimeconfig.json" })
            {
                // The working directory stays the test's own, so the checks below need the program
                // to use the folder holding its dll.
                File.Copy(Path.Combine(AppContext.BaseDirectory, name), Path.Combine(folder, name));
            }
            String list = Path.Combine(folder, "ModuleList.dat");
            // A null case writes no file, so that case checks the list is created.
            if (before != null)
            {
                File.WriteAllText(list, before);
            }

            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            start.ArgumentList.Add(Path.Combine(folder, "SetIPMasEM.dll"));
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            Assert.Equal(after, File.ReadAllText(list));
            Directory.Delete(folder, true);
        }
    }
}
