/*
 * Starts PhoneHost.dll under dotnet with standard input and output redirected, writes the user's
 * lines, then closes input so the host sees it end. It reads all output before waiting for exit,
 * and each call gets its own data folder unless one is given.
 */
using System.Diagnostics;
using System.IO;
using System;

namespace Avatar_Downloader.Tests
{
    // Runs the phone host as a user does: a start page, the user's lines on standard input.
    static class Phone
    {
        public static (int ExitCode, string Screen) Run(string input, string startPage = null, string proxy = null, string dataHome = null)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"));
            if (startPage != null) start.ArgumentList.Add(startPage);
            start.Environment["http_proxy"] = proxy;
            // A random folder per run keeps saved files from leaking between runs.
            start.Environment["XDG_DATA_HOME"] = dataHome ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using var host = Process.Start(start);
            host.StandardInput.Write(input);
            host.StandardInput.Close();
            // Output is read to the end before WaitForExit so a full output pipe cannot block the
            // host while this side waits.
            var screen = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return (host.ExitCode, screen);
        }
    }
}
