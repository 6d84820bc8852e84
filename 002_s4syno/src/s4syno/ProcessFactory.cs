/*
 * Opens write sessions as ManagedProcess instances, either by launching an executable from a
 * working directory or by attaching to a running process by id.
 */
using System;

namespace s4syno
{
	public class ProcessFactory : ISessionFactory
	{
		public IWriteSession OpenSession(string fileName, string workingDirectory, string arguments = "", Action<string> outputHandler = null)
		{
			return new ManagedProcess(fileName, workingDirectory, arguments, outputHandler);
		}

		public IWriteSession OpenNamedSession(int processId)
		{
			return new ManagedProcess(processId);
		}
	}
}
