/*
 * Runs an external executable as a write session, or attaches to one already running by id, and
 * tracks whether it is still alive. The launching constructor redirects standard output and error
 * and forwards each line to a handler, which defaults to Logger.WriteLine; the attaching
 * constructor only listens for exit. IsCompleted is true while the process runs, and the Exited
 * handler clears it and sets IsFaulted. Commit kills a live process, and Dispose detaches the
 * output handlers and releases the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using s4ut;

namespace s4syno
{
	internal class ManagedProcess : IWriteSession, IDisposable
	{
		private readonly Action<string> outputHandler;
		private readonly Process process;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isCompleted;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isFaulted;

		internal ManagedProcess(string fileName, string workingDirectory, string arguments = "", Action<string> outputHandler = null)
		{
			var path = Path.Combine(workingDirectory, fileName);
			// The path is checked before anything starts, so a missing file throws
			// ArgumentException and no process is created.
			if (File.Exists(path) == false) throw new ArgumentException(path + " is not a valid path or does not exist.");

			try
			{
				ProcessStartInfo startInfo = new ProcessStartInfo();
				startInfo.FileName = path;
				startInfo.Arguments = arguments;
				startInfo.WorkingDirectory = workingDirectory;
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;
				startInfo.ErrorDialog = false;
				startInfo.RedirectStandardOutput = true;
				startInfo.RedirectStandardError = true;
				process = new Process();
				process.StartInfo = startInfo;
				this.outputHandler = outputHandler ?? Logger.WriteLine<string>;
				process.OutputDataReceived += OnOutputDataReceived;
				process.ErrorDataReceived += OnErrorDataReceived;
				// Events are enabled and Exited is attached before Start, so an exit right after
				// launch still reaches OnExited.
				process.EnableRaisingEvents = true;
				process.Exited += OnExited;
				IsCompleted = process.Start();
				// Asynchronous reading can begin only after Start, and it is what drives the two
				// data handlers.
				process.BeginErrorReadLine();
				process.BeginOutputReadLine();
			}
			catch (Exception)
			{
				// A start failure disposes the process and is passed on to the caller.
				process.Dispose();
				IsCompleted = false;
				throw;
			}
		}

		public ManagedProcess(int processId)
		{
			process = Process.GetProcessById(processId);
			// A process that has already exited gives IsCompleted false and gets no Exited
			// handler, so IsFaulted stays false.
			IsCompleted = !process.HasExited;
			process.EnableRaisingEvents = true;
			if (IsCompleted) process.Exited += OnExited;
		}

		public bool IsCompleted
		{
			get => isCompleted;
			private set => isCompleted = value;
		}

		public string Location
		{
			get { return process.ProcessName; }
		}

		public int Count
		{
			get { return process.Id; }
		}

		public bool IsFaulted
		{
			get => isFaulted;
			private set => isFaulted = value;
		}

		public void Dispose()
		{
			DetachOutputHandlers();
			process.Dispose();
		}

		public void Commit()
		{
			if (!process.HasExited) process.Kill();
		}

		private void DetachOutputHandlers()
		{
			process.OutputDataReceived -= OnOutputDataReceived;
			process.ErrorDataReceived -= OnErrorDataReceived;
		}

		/// <summary>
		/// Any exit, whatever the exit code, is reported as faulted; the handler removes itself so
		/// it runs once.
		/// </summary>
		private void OnExited(object sender, EventArgs e)
		{
			process.Exited -= OnExited;
			IsCompleted = false;
			IsFaulted = true;
		}

		private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			// When a stream closes, the event carries null Data, and that null is passed to the
			// handler as well.
			outputHandler(e.Data);
		}

		private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			outputHandler(e.Data);
		}
	}
}
