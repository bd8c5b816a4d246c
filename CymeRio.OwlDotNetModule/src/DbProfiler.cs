using System;
using System.Data;
using System.Data.Common;


namespace CymeRio.OwlDotNetModule
{
	/// <summary>
	/// Reports DB transaction and command completion to the native OWL manager.
	/// </summary>
	public class DbProfiler
	{

		// no instances
		private DbProfiler() {}

		static DbProfiler()
		{
		}

		/**
		 * Reports the commit after the transaction is committed.
		 */
		public static void endTransactionCommit()
		{
			// The fixed strings "Commit()" and "Rollback()" are sent through the same SQL channel
			// as command text.
			saveData("Commit()");
		}

		/**
		 * Reports the rollback after the transaction is rollbacked.
		 */
		public static void endTransactionRollback()
		{
			saveData("Rollback()");
		}

		/**
		 * Reports the command text after the command is executed.
		 */
		public static void endCommand1(IDbCommand command)
		{
			// A null command throws here, before saveData is reached.
			saveData(command.CommandText);
		}

		/**
		 * Reports the command text after the command is executed.
		 */
		public static void endCommand2(IDbCommand command, IDataReader dataReader)
		{
			// The reader is not used; only the command text is reported.
			saveData(command.CommandText);
		}

		/**
		 * Passes the string as SQL command to the Owl native manager
		 */
		private static void saveData(String command)
		{
			// A null CommandText is skipped; an empty one is still sent.
			if (command != null)
			{
                OwlManagerNativeFunctions.logDebug("DbProfiler.saveData() - command: " + command);
				OwlManagerNativeFunctions.LogSQLData(command);
			}
		}


	}
}
