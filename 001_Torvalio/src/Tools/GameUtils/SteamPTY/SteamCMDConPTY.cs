using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Torvalio.GameUtils.Steam;

namespace Torvalio.Utils.SteamPTY
{
    /// <summary>
    /// Runs steamcmd from its folder in a console (the app's IConsoleRunner: a pseudo console on
    /// Windows, a Unix terminal elsewhere) and hands its output on line by line, as
    /// Process.OutputDataReceived does.
    /// </summary>
    public class SteamCMDConPTY
    {
        public string WorkingDirectory;
        public string Arguments;
        /// <summary>
        /// When true, terminal control sequences are taken out of each line.
        /// </summary>
        public bool FilterControlSequences;

        /// <summary>
        /// Raised with each line steamcmd prints, without its line break.
        /// </summary>
        public event EventHandler<string> OutputDataReceived;
        /// <summary>
        /// Raised once with steamcmd's exit code after its last line; -1 when the run failed.
        /// </summary>
        public event EventHandler<int> Exited;

        private readonly StringBuilder pending = new StringBuilder();

        /// <summary>
        /// Starts steamcmd (steamcmd.exe on Windows, steamcmd.sh elsewhere) in WorkingDirectory and
        /// returns at once. The console runners have a fixed size of 120 columns by 30 rows, which
        /// is what GameMounter asks for, so cols and rows are not passed on.
        /// </summary>
        public void Start(int cols, int rows)
        {
            string exe = Path.Combine(this.WorkingDirectory, OperatingSystem.IsWindows() ? "steamcmd.exe" : "steamcmd.sh");
            IConsoleRunner runner = IConsoleRunner.Create();
            runner.Output += this.Received;

            Task<int> run = runner.RunAsync(exe, this.Arguments, this.WorkingDirectory);
            run.ContinueWith(t =>
            {
                runner.Dispose();
                string rest;
                lock (this.pending)
                {
                    rest = this.pending.ToString();
                    this.pending.Clear();
                }
                if (rest.Length > 0)
                {
                    this.Emit(rest);
                }
                this.Exited?.Invoke(this, t.IsCompletedSuccessfully ? t.Result : -1);
            }, TaskScheduler.Default);
        }

        private void Received(string text)
        {
            // Output arrives in chunks that may end mid-line; whole lines are handed on, the rest
            // waits for the next chunk. A lone \r (a line rewritten in place) ends a line too.
            lock (this.pending)
            {
                foreach (char c in text)
                {
                    if (c == '\n' || c == '\r')
                    {
                        if (this.pending.Length > 0)
                        {
                            string line = this.pending.ToString();
                            this.pending.Clear();
                            this.Emit(line);
                        }
                    }
                    else
                    {
                        this.pending.Append(c);
                    }
                }
            }
        }

        private void Emit(string line)
        {
            this.OutputDataReceived?.Invoke(this, this.FilterControlSequences ? TerminalText.Clean(line) : line);
        }
    }
}
