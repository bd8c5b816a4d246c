// Stand-in for System.EnterpriseServices.Internal.Publish, whose GacInstall and GacRemove Mono leaves
// unimplemented: it hands both on to Mono's gacutil.
using System.Diagnostics;
using System.IO;

namespace System.EnterpriseServices.Internal
{
    /// <summary>
    /// Puts assemblies into the GAC and takes them out with gacutil; where MONO_GAC_PREFIX is set, in the
    /// GAC that Mono reads under its first prefix. gacutil reports a missing file or assembly.
    /// </summary>
    public class Publish
    {
        public void GacInstall(string assemblyPath)
        {
            RunGacutil("-i \"" + assemblyPath.Replace('\\', '/') + "\"");
        }

        public void GacRemove(string assemblyPath)
        {
            RunGacutil("-u " + Path.GetFileNameWithoutExtension(assemblyPath.Replace('\\', '/')));
        }

        private static void RunGacutil(string arguments)
        {
            string prefix = Environment.GetEnvironmentVariable("MONO_GAC_PREFIX");
            if (!string.IsNullOrEmpty(prefix))
            {
                arguments += " -gacdir \"" + prefix.Split(Path.PathSeparator)[0] + "\"";
            }
            using (Process gacutil = Process.Start(new ProcessStartInfo("gacutil", arguments) { UseShellExecute = false }))
            {
                gacutil.WaitForExit();
            }
        }
    }
}
