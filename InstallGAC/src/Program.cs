/*
 * Adds or removes CymeRio.OwlDotNetModule.dll in the global assembly cache, depending on whether
 * the first argument is "install" or "uninstall", taking the file from a dotnet folder beside the
 * working directory.
 */
using System;
using System.EnterpriseServices.Internal;
using System.Linq;

namespace InstallGAC
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments the program exits silently, which also keeps args[0] from
            // throwing.
            if (args == null || args.Length == 0)
            {
                return;
            }

            Console.WriteLine("InstallGAC - command is: " + args[0]);

            // Equals is case-sensitive, so "Install" matches neither branch and only the echo
            // prints.
            if (args[0].Equals("install"))
            {
                Console.WriteLine("InstallGAC - installing CymeRio.OwlDotNetModule to GAC...");
                // The path follows the working directory, not the executable; run from C:\app\bin
                // it becomes C:\app\bin\..\dotnet\.
                string dotNetPath = System.IO.Directory.GetCurrentDirectory() + "\\..\\dotnet\\";
                Publish p = new Publish();
                p.GacRemove(dotNetPath + "CymeRio.OwlDotNetModule.dll"); // Remove the assembly (if any) from the cache.
                p.GacInstall(dotNetPath + "CymeRio.OwlDotNetModule.dll");  // Install the assembly to the cache.
                Console.WriteLine("InstallGAC - completed installing");
            }
            else
            {
                if (args[0].Equals("uninstall"))
                {
                    Console.WriteLine("InstallGAC - uninstalling CymeRio.OwlDotNetModule from GAC...");
                    string dotNetPath = System.IO.Directory.GetCurrentDirectory() + "\\..\\dotnet\\";
                    Publish p = new Publish();
                    p.GacRemove(dotNetPath + "CymeRio.OwlDotNetModule.dll");
                    Console.WriteLine("InstallGAC - completed uninstalling");
                }
            }
        }
    }
}
