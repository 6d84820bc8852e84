/*
 * Coordinates process instances through a shared text file whose path is settings.UserName. Each
 * line is an entry with fields separated by '|': a name and a process id, plus a number for
 * session entries. Every read, write and delete of the file runs inside RunWithFileLock, which
 * holds an exclusive handle on a companion ".lock" file. TryReadLockEntry accepts only a first
 * line naming a running process with a known name, and deletes the file otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using s4ut;

namespace s4syno
{
	internal sealed class SingleInstanceLock
	{
		private readonly IStorageSettings settings;

		public SingleInstanceLock(IStorageSettings settings)
		{
			this.settings = settings;
		}

		public void AcquireLock(out bool acquired)
		{
			if (File.Exists(settings.UserName) == false)
			{
				acquired = true;
				return;
			}

			string[] lines = null;
			void ReadLines()
			{
				lines = File.ReadAllLines(settings.UserName);
			}
			RunWithFileLock(ReadLines);

			int currentPid;
			using (var process = Process.GetCurrentProcess())
			{
				currentPid = process.Id;
			}

			// Each line needs a numeric second field or int.Parse throws. Lines carrying this
			// process's id are dropped; for example, lines for pids 10 and 42 read by pid 42 leave
			// one line.
			var remainingLines = lines.Where(line => !(int.Parse(line.Split('|')[1]) == currentPid)).ToArray();
			// If exactly one other entry is left, the whole file is deleted and the lock is
			// reported not acquired; if none or several are left, they are written back and it is
			// reported acquired.
			if (remainingLines.Length == 1)
			{
				void DeleteStaleLock()
				{
					File.Delete(settings.UserName);
				}
				RunWithFileLock(DeleteStaleLock);

				acquired = false;
			}
			else
			{
				acquired = true;
				void WriteRemainingLines()
				{
					File.WriteAllLines(settings.UserName, remainingLines);
				}
				RunWithFileLock(WriteRemainingLines);
			}
		}

		public void WriteLockEntry(IWriteSession session, int value)
		{
			// For a ManagedProcess session, Location and Count are its process name and id, which
			// gives name|id|value.
			var entry = string.Format("{0}|{1}|{2}", session.Location, session.Count, value);
			void AppendEntry()
			{
				File.AppendAllLines(settings.UserName, new[] {entry});
			}
			RunWithFileLock(AppendEntry);
		}

		public void WriteCurrentProcessEntry()
		{
			int processId;
			string processName;
			using (var process = Process.GetCurrentProcess())
			{
				processName = process.ProcessName;
				processId = process.Id;
			}

			var entry = string.Format("{0}|{1}", processName, processId);
			void AppendEntry()
			{
				File.AppendAllLines(settings.UserName, new[] { entry });
			}
			RunWithFileLock(AppendEntry);
		}

		public bool TryReadLockEntry(out int processId, out int value)
		{
			processId = 0;
			value = 0;
			if (File.Exists(settings.UserName) == false) return false;
			// On false, the out values may still hold numbers parsed before the failing check.
			if (!TryParseLockEntry(out processId, out value))
			{
				DeleteLockFile();
				return false;
			}

			return true;
		}

		private void DeleteLockFile()
		{
			void DeleteFile()
			{
				File.Delete(settings.UserName);
			}
			RunWithFileLock(DeleteFile);
		}

		private bool TryParseLockEntry(out int processId, out int value)
		{
			processId = 0;
			value = 0;
			string[] lines = null;
			void ReadLockFile()
			{
				lines = File.ReadAllLines(settings.UserName);
			}
			RunWithFileLock(ReadLockFile);
			if (!lines.Any()) return false;
			var parts = lines.First().Split('|').ToArray();
			// A two-field entry, such as the one WriteCurrentProcessEntry appends, fails here.
			if (parts.Length != 3) return false;
			if (!int.TryParse(parts[1], out processId)) return false;
			if (!int.TryParse(parts[2], out value)) return false;
			return IsKnownProcess(processId);
		}

		private void RunWithFileLock(Action action)
		{
			var lockPath = string.Format("{0}.lock", settings.UserName);
			// File.OpenWrite shares nothing, so while another holder has the file, each try fails
			// and then waits 100, 200 … 900 ms over nine tries; a failure inside action is retried
			// too. The tenth attempt is unguarded, so its exception reaches the caller. The .lock
			// file stays on disk, and only the open handle keeps others out.
			for (var i = 0; i < 9; i++)
				try
				{
					using (var fileStream = File.OpenWrite(lockPath))
					{
						action();
						GC.KeepAlive(fileStream);
						return;
					}
				}
				catch (Exception)
				{
					Delay.Sleep(TimeSpan.FromMilliseconds(100 * (i + 1)));
				}

			using (var fileStream2 = File.OpenWrite(lockPath))
			{
				action();
				GC.KeepAlive(fileStream2);
			}
		}

		private bool IsKnownProcess(int processId)
		{
			var process = TryGetProcess(processId);
			if (process == null) return false;
			// The Endpoint's file name without extension also counts, so an Endpoint of Server.exe
			// matches a process named Server.
			var knownNames = new[]
			{
				"BELREREXDatabaseService",
				Path.GetFileNameWithoutExtension(settings.Endpoint)
			};
			var isKnown = knownNames.Contains(process.ProcessName);
			process.Dispose();
			return isKnown;
		}

		private static Process TryGetProcess(int processId)
		{
			Process result;
			try
			{
				result = Process.GetProcessById(processId);
			}
			catch (Exception)
			{
				return null;
			}

			// Mono still finds its own child after it exited; only a running process counts.
			return result.HasExited ? null : result;
		}
	}
}
