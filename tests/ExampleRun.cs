/*
 * Runs the example program as a child process for tests and talks to it through its standard
 * streams. Each run gets a folder, which is a new temporary one unless a folder is given, and an
 * optional config.ini. It then starts `dotnet Example.dll <level>` there with the stubs folder
 * first on PATH. Standard output and standard error are read asynchronously into two locked
 * buffers, which Screen and Log copy out, and Send writes device lines to standard input. Show,
 * ShowUntil and the Wait methods poll those buffers. Hosting and WaitForFreePorts handle the fixed
 * UDP ports, and Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tests
{
    // A run of the example as a player starts it: its own folder, device lines on standard input,
    // the screen on standard output and the log on standard error.
    public sealed class ExampleRun : IDisposable
    {
        private readonly Process m_process;
        private readonly StringBuilder m_screen = new StringBuilder();
        private readonly StringBuilder m_log = new StringBuilder();
        private int m_shown;

        public string Folder { get; }

        public ExampleRun(string config = null, int level = 0, string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory("run").FullName;
            if (config != null)
            {
                File.WriteAllText(Path.Combine(Folder, "config.ini"), config);
            }
            string root = AppContext.BaseDirectory;
            // Climbs from the build output folder until a parent holds a stubs folder; if none
            // does, GetDirectoryName eventually yields null and the loop ends in an exception.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(level.ToString());
            // Puts the stubs folder ahead of the inherited PATH, joined with ':' as on Unix-like
            // systems.
            start.Environment["PATH"] = Path.Combine(root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            m_process = Process.Start(start);
            // The handlers run on pool threads while tests read Screen and Log, hence the locks; a
            // null Data marks the end of the stream and is dropped.
            m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_screen) m_screen.AppendLine(e.Data); };
            m_process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_log) m_log.AppendLine(e.Data); };
            m_process.BeginOutputReadLine();
            m_process.BeginErrorReadLine();
        }

        public string Screen
        {
            get { lock (m_screen) return m_screen.ToString(); }
        }

        public string Log
        {
            get { lock (m_log) return m_log.ToString(); }
        }

        public void Send(params string[] lines)
        {
            foreach (string line in lines)
            {
                m_process.StandardInput.WriteLine(line);
            }
            m_process.StandardInput.Flush();
        }

        // Waits until the condition holds, checking every 0.1 s; fails with the log after the time.
        public void WaitUntil(Func<bool> condition, string what, double seconds = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    throw new TimeoutException("Waited for " + what + "\n--- screen:\n" + Screen + "\n--- log:\n" + Log);
                }
                Thread.Sleep(100);
            }
        }

        public void WaitForLog(string pattern, double seconds = 20)
        {
            WaitUntil(() => Regex.IsMatch(Log, pattern), "log /" + pattern + "/", seconds);
        }

        // Sends `show` and returns that screen.
        public string Show()
        {
            // The counter assumes each show prints exactly one `--` line. For example, the third
            // call waits for three markers and returns screens[2], the text between the second and
            // third marker.
            int shown = ++m_shown;
            Send("show");
            WaitUntil(() => Regex.Matches(Screen, "^--$", RegexOptions.Multiline).Count >= shown, "the screen");
            string[] screens = Regex.Split(Screen, "^--$", RegexOptions.Multiline);
            return screens[shown - 1];
        }

        // Shows the screen until it matches the pattern; returns that screen.
        public string ShowUntil(string pattern, double seconds = 20)
        {
            string screen = null;
            // Each check sends a fresh show, and the lambda keeps the last screen so the matching
            // one is returned.
            WaitUntil(() => Regex.IsMatch(screen = Show(), pattern, RegexOptions.Multiline), "screen /" + pattern + "/", seconds);
            return screen;
        }

        // The ports 1100 and 1101 are fixed in the code: waits while another run on this machine holds them.
        public static void WaitForFreePorts()
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    // Binding and at once releasing both ports only shows they were free at that
                    // moment; after 60 s the filter stops matching and the SocketException
                    // propagates.
                    using (new UdpClient(new IPEndPoint(IPAddress.Any, 1100)))
                    using (new UdpClient(new IPEndPoint(IPAddress.Any, 1101)))
                    {
                        return;
                    }
                }
                catch (SocketException) when (clock.Elapsed.TotalSeconds < 60)
                {
                    Thread.Sleep(500);
                }
            }
        }

        // Starts a host until it gets the ports (another run may take them meanwhile) and its ship is synced.
        public static ExampleRun Hosting(Func<ExampleRun> start)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                WaitForFreePorts();
                ExampleRun host = start();
                host.WaitForLog("Camera synced with player|Address already in use");
                // A port clash disposes the host and starts again. After 60 s the host is kept
                // anyway, and the one-second wait below then throws with the log unless it did
                // sync.
                if (!host.Log.Contains("Address already in use") || clock.Elapsed.TotalSeconds > 60)
                {
                    host.WaitForLog("Camera synced with player", 1);
                    return host;
                }
                host.Dispose();
            }
        }

        public bool HasExited
        {
            get { return m_process.HasExited; }
        }

        public void Dispose()
        {
            try
            {
                // The process may exit between the check and the write, closing the pipe; that
                // IOException is ignored.
                if (!m_process.HasExited)
                {
                    Send("quit");
                    m_process.StandardInput.Close();
                }
            }
            catch (IOException)
            {
            }
            if (!m_process.WaitForExit(5000))
            {
                // Kill(true) also ends any processes the run started.
                m_process.Kill(true);
            }
        }
    }
}
