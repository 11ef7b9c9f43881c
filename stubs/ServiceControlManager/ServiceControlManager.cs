// Stand-in do gerenciador de serviços do Windows (Service Control Manager) e do instalador de
// serviços, para rodar o MelmeVo e o BRAMENEX.Common no Mono fora do Windows, onde
// ServiceController e ManagedInstallerClass lançam NotImplementedException. Só tem os membros que
// o projeto chama. No Windows os projetos usam os do framework.
//
// Um serviço é uma chave de HKLM\SYSTEM\CurrentControlSet\Services com ImagePath (o Mono guarda o
// registro em arquivos; MONO_REGISTRY_PATH muda a pasta). Iniciar roda o ImagePath como processo e
// grava o id dele na chave; o serviço está Running enquanto esse processo vive.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public enum ServiceStartMode
    {
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4
    }

    public class TimeoutException : Exception
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public class ServiceController : IDisposable
    {
        internal const string CHAVE_SERVICOS = @"SYSTEM\CurrentControlSet\Services";

        private ServiceController(string serviceName)
        {
            ServiceName = serviceName;
        }

        /// <summary>
        /// O nome da chave no registro (o Mono guarda os nomes de chave em minúsculas).
        /// </summary>
        public string ServiceName { get; }

        /// <summary>
        /// Cada leitura vai ao registro, pois cada comando do MelmeVo é um processo novo.
        /// </summary>
        public ServiceControllerStatus Status => LeValor("ProcessId") is int processId && ProcessoVivo(processId) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;

        public ServiceStartMode StartType => (ServiceStartMode)Convert.ToInt32(LeValor("Start") ?? ServiceStartMode.Manual);

        public static ServiceController[] GetServices()
        {
            using (RegistryKey servicos = Registry.LocalMachine.OpenSubKey(CHAVE_SERVICOS))
            {
                return servicos?.GetSubKeyNames().Where(nome => LeValor(servicos, nome, "ImagePath") != null).Select(nome => new ServiceController(nome)).ToArray() ?? new ServiceController[0];
            }
        }

        public void Start()
        {
            string imagePath = Convert.ToString(LeValor("ImagePath")).Replace("\"", string.Empty);
            using (Process processo = Process.Start(new ProcessStartInfo(imagePath) { UseShellExecute = false }))
            using (RegistryKey chave = Registry.LocalMachine.OpenSubKey(CHAVE_SERVICOS + @"\" + ServiceName, true))
            {
                chave.SetValue("ProcessId", processo.Id);
            }
        }

        public void Stop()
        {
            if (Status == ServiceControllerStatus.Running)
            {
                Process.GetProcessById((int)LeValor("ProcessId")).Kill();
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            Stopwatch cronometro = Stopwatch.StartNew();
            while (Status != desiredStatus)
            {
                if (cronometro.Elapsed > timeout)
                {
                    throw new TimeoutException($"O serviço {ServiceName} não chegou ao estado {desiredStatus}.");
                }
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
        }

        private object LeValor(string nomeValor)
        {
            using (RegistryKey servicos = Registry.LocalMachine.OpenSubKey(CHAVE_SERVICOS))
            {
                return servicos == null ? null : LeValor(servicos, ServiceName, nomeValor);
            }
        }

        private static object LeValor(RegistryKey servicos, string nomeServico, string nomeValor)
        {
            using (RegistryKey chave = servicos.OpenSubKey(nomeServico))
            {
                return chave?.GetValue(nomeValor);
            }
        }

        /// <summary>
        /// Lê /proc: um processo zumbi (terminado, ainda não recolhido pelo pai) conta como parado.
        /// </summary>
        private static bool ProcessoVivo(int processId)
        {
            try
            {
                string stat = File.ReadAllText($"/proc/{processId}/stat");
                return stat.Substring(stat.LastIndexOf(')') + 2, 1) != "Z";
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}

namespace System.Configuration.Install
{
    public static class ManagedInstallerClass
    {
        /// <summary>
        /// Registra o executável do último argumento como o serviço de mesmo nome, de início automático.
        /// </summary>
        public static void InstallHelper(string[] args)
        {
            string executavel = args.Last();
            using (RegistryKey chave = Registry.LocalMachine.CreateSubKey(System.ServiceProcess.ServiceController.CHAVE_SERVICOS + @"\" + Path.GetFileNameWithoutExtension(executavel)))
            {
                chave.SetValue("ImagePath", executavel);
                chave.SetValue("Start", (int)System.ServiceProcess.ServiceStartMode.Automatic);
            }
        }
    }
}
