using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BRAMENEX.Common
{
    /// <summary>
    /// AssemblyResolve handler that looks for the missing assembly among this assembly's embedded
    /// resources. Only the simple name is matched, so version and culture in the request are
    /// ignored. Returning null leaves resolution to the runtime.
    /// </summary>
    public static class AssemblyHelper
    {
        public static Assembly LoadAssembliesFromResources(object sender, ResolveEventArgs e)
        {
            Assembly _executingAssembly = Assembly.GetExecutingAssembly();
            AssemblyName _assemblyToLoad = new AssemblyName(e.Name);
            string _dllName = _assemblyToLoad.Name + ".dll";
            // A resource name such as "X.Lib.dll" matches a request for "Lib", and so would
            // "X.OtherLib.dll". The first match wins.
            var _resources = _executingAssembly.GetManifestResourceNames().Where(s => s.EndsWith(_dllName));
            if (!_resources.Any())
            {
                return null;
            }

            string _resourceName = _resources.First();
            using (Stream _stream = _executingAssembly.GetManifestResourceStream(_resourceName))
            {
                if (_stream == null)
                {
                    return null;
                }

                // The raw bytes are loaded straight from memory, so the returned assembly has no
                // file location on disk.
                byte[] _assembly_ = new byte[_stream.Length];
                _stream.Read(_assembly_, 0, _assembly_.Length);
                return Assembly.Load(_assembly_);
            }
        }
    }
}
