/*
 * Each test runs its calls through NativeCalls, which points OWL_MANAGER_LOG at a fresh temporary
 * file only while they run and returns the lines written there. The tests then compare those lines
 * with what the profiler and the context mapping should report.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using CymeRio.OwlDotNetModule;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Calls the module in this process, as the monitored application does, and reads what the
    /// native manager stand-in wrote to OWL_MANAGER_LOG.
    /// </summary>
    public class ModuleTests
    {
        private static string[] NativeCalls(Action calls)
        {
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("OWL_MANAGER_LOG", log);
            try
            {
                calls();
            }
            finally
            {
                // Cleared in finally, even when the calls throw, so the variable never stays set
                // after them.
                Environment.SetEnvironmentVariable("OWL_MANAGER_LOG", null);
            }
            string[] lines = File.ReadAllLines(log);
            File.Delete(log);
            return lines;
        }

        [Fact]
        public void DbProfilerReportsCommitRollbackAndCommandText()
        {
            string[] lines = NativeCalls(() =>
            {
                DbProfiler.endTransactionCommit();
                DbProfiler.endTransactionRollback();
                DbProfiler.endCommand2(new SqlCommand("UPDATE t SET a = 'é'"), null);
            });

            // Only lines starting with "SQL " are compared, so other lines don't matter; the é
            // checks that command text comes back unchanged.
            Assert.Equal(new[] { "SQL Commit()", "SQL Rollback()", "SQL UPDATE t SET a = 'é'" },
                Array.FindAll(lines, line => line.StartsWith("SQL ")));
        }

        [Fact]
        public void MapWithoutARequestWarnsAndUnmapOfAnUnmappedContextEndsNoWorker()
        {
            HttpApplication app = new HttpApplication();
            // Starts true so the assertion shows that the call itself returned false.
            bool mapped = true;

            string[] lines = NativeCalls(() =>
            {
                mapped = CymeRioStartNotificationModule.mapContextToThread(app);
                CymeRioStartNotificationModule.unmapContextFromThread(app, false);
            });

            Assert.False(mapped);
            // Assert.Single also requires that the unmap with false wrote no line at all.
            Assert.StartsWith("WARN CymeRioStartNotificationModule::mapContextToThread - ", Assert.Single(lines));
        }
    }
}
