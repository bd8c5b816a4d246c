/*
 * Brackets each request with a native worker on the current thread. mapContextToThread starts a
 * worker through OwlManagerNativeFunctions only when none is running, and reports whether it did.
 * unmapContextFromThread takes that flag and ends the worker only when this pair started it.
 * Callers must therefore pass the value returned by map into unmap for the same request. Both
 * methods swallow every exception, so request handling continues even when the native side fails.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.Hosting;
using System.Web.Routing;
using System.Web.Caching;

namespace CymeRio.OwlDotNetModule
{
    using System.Security;
    

    public class CymeRioStartNotificationModule
    {
        public CymeRioStartNotificationModule()
        {
        }

        /// <summary>
        /// Returns true only when workerStart was called here. A worker already running on the
        /// thread, or any exception, yields false, so the matching unmap leaves that worker alone.
        /// </summary>
        public static bool mapContextToThread(HttpApplication app)
        {
            bool isContextWasMapped = false;
            // If OwlManager.dll or an entry point can't be loaded, the first native call throws
            // DllNotFoundException or EntryPointNotFoundException. Both derive from
            // TypeLoadException, which is ignored without logging, while other exceptions are
            // logged as warnings.
            try
            {
                OwlManagerNativeFunctions.logDebug("mapContextToThread - virtual path:" + app.Request.FilePath + ", extension:" + Path.GetExtension(app.Request.FilePath));

                if (OwlManagerNativeFunctions.isWorkerStarted())
                {
                    OwlManagerNativeFunctions.logDebug("CymeRioStartNotificationModule.mapContextToThread - Worker is already started for this thread ");
                }
                else
                {
                    OwlManagerNativeFunctions.logDebug("CymeRioStartNotificationModule.mapContextToThread - calling native workerStart for: " + app.Request.UserHostAddress);
                    // The request's client address is handed to the native side as the worker's
                    // user address.
                    OwlManagerNativeFunctions.workerStart(app.Request.UserHostAddress);
                    // The flag is set only after workerStart returns, so a throwing start leaves
                    // it false.
                    isContextWasMapped = true;

                }
            }
            catch (TypeLoadException)
            {

            }
            catch (Exception e)
            {
                OwlManagerNativeFunctions.logWarn("CymeRioStartNotificationModule::mapContextToThread - " + e.Message+", stackTrace:"+e.StackTrace);
            }
            return isContextWasMapped;
        }


        /// <summary>
        /// The flag must be the value mapContextToThread returned for this same request.
        /// </summary>
        public static void unmapContextFromThread(HttpApplication app,bool isContextWasMapped)
        {
            try
            {
                // worker is set only in mapContextToThread, so in case we reach here and the context wasn't mapped we'll
                // simply exit because otherwise we'll destroy a different worker on a different thread and calling the native
                // function that will probably cause a memory leak (which will be unmanaged one)
                if (!isContextWasMapped)
                    return;

                // Even when mapped, the worker is checked before ending it, and the request URL is
                // logged if it is already gone.
                if (!OwlManagerNativeFunctions.isWorkerStarted())
                {
                    OwlManagerNativeFunctions.logDebug("CymeRioStartNotificationModule.unmapContextFromThread - worker not started. Got: " + app.Request.Url);
                    return;
                }
                OwlManagerNativeFunctions.workerEnd();
                OwlManagerNativeFunctions.logDebug("CymeRioStartNotificationModule.unmapContextFromThread - End");
            }
            catch (TypeLoadException)
            {

            }
            catch (Exception e)
            {
                OwlManagerNativeFunctions.logWarn("CymeRioStartNotificationModule::unmapContextFromThread - " + e.Message + ", stackTrace:" + e.StackTrace);
            }

        }

    }
}
