/*
 * Loads a dependency assembly from a DLL embedded as a manifest resource; the signature fits an
 * AppDomain.AssemblyResolve handler, which the runtime calls when normal lookup fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BRAMENEX.Common
{
    public static class AssemblyHelper
    {
        public static Assembly LoadAssembliesFromResources(object sender, ResolveEventArgs e)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyToLoad = new AssemblyName(e.Name);
            string dllName = assemblyToLoad.Name + ".dll";
            // Resource names carry a namespace prefix, so they are matched by suffix; for a
            // request "Foo, Version=..." the match is any resource ending in "Foo.dll".
            var resources = executingAssembly.GetManifestResourceNames().Where(s => s.EndsWith(dllName));
            if (!resources.Any())
            {
                // Returning null tells the runtime this handler could not supply the assembly.
                return null;
            }

            // If several resources end in the same name, the first one listed wins.
            string resourceName = resources.First();
            using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }

                byte[] assemblyBytes = new byte[stream.Length];
                stream.Read(assemblyBytes, 0, assemblyBytes.Length);
                return Assembly.Load(assemblyBytes);
            }
        }
    }
}
