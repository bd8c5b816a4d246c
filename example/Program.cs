using System;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Hosting;
using CymeRio.OwlDotNetModule;

namespace Example
{
    /// <summary>
    /// Does the monitor's part: hosts ASP.NET in this process, with the current folder as the
    /// application, and sends one request for each query string on the command line.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        static void Main(string[] args)
        {
            Program host = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", Directory.GetCurrentDirectory());
            foreach (string query in args)
            {
                host.ProcessRequest(query);
            }
        }

        /// <summary>
        /// Runs one request for the application's root inside the hosted application.
        /// </summary>
        public void ProcessRequest(string query)
        {
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest("", query, TextWriter.Null));
        }
    }

    /// <summary>
    /// Makes the calls that the monitor injects: ties each request to a native worker at its start,
    /// reports its sql field as an executed command, and releases the worker at its end.
    /// </summary>
    public class RequestModule : IHttpModule
    {
        private bool isContextWasMapped;

        public void Init(HttpApplication app)
        {
            app.BeginRequest += (sender, e) =>
            {
                isContextWasMapped = CymeRioStartNotificationModule.mapContextToThread(app);
                string sql = app.Request.QueryString["sql"];
                if (sql != null)
                {
                    DbProfiler.endCommand1(new SqlCommand(sql));
                }
            };
            app.EndRequest += (sender, e) => CymeRioStartNotificationModule.unmapContextFromThread(app, isContextWasMapped);
        }

        public void Dispose()
        {
        }
    }
}
