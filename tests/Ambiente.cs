using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BRAMENEX.Common;
using Xunit;

// Os testes usam a mesma pasta Helper.CaminhoPadraoCR: um de cada vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Pasta temporária nova para o registro (MONO_REGISTRY_PATH) e o TMPDIR de cada execução do
    /// MelmeVo.exe; limpa Helper.CaminhoPadraoCR antes e depois do teste.
    /// </summary>
    public sealed class Ambiente : IDisposable
    {
        /// <summary>
        /// "usuario.teste" encriptado com o comando openssl do README.
        /// </summary>
        public const string UsuarioEncriptado = "N/6vnL5Qx6M4cwOPCVqjGA==";

        public static readonly string Binarios = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string ArquivoLog = Path.Combine(Binarios, "MelmeVo.log");

        public readonly string Pasta = Path.Combine(Path.GetTempPath(), "melmevo-" + Guid.NewGuid().ToString("N"));
        private Process _cyneRio;

        public Ambiente()
        {
            Directory.CreateDirectory(Pasta);
            Limpa();
        }

        public static int Codigo(ConfiguracaoMelmeVo.CodigosRetorno codigo) => (int)codigo % 256;

        public int Executa(params string[] argumentos)
        {
            using (Process processo = Process.Start(Inicio("MelmeVo.exe", argumentos)))
            {
                processo.WaitForExit();
                return processo.ExitCode;
            }
        }

        public ProcessStartInfo Inicio(string exe, params string[] argumentos)
        {
            ProcessStartInfo inicio = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(Binarios, exe) }.Concat(argumentos).Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            inicio.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Pasta, "registro");
            inicio.EnvironmentVariables["TMPDIR"] = Pasta;
            return inicio;
        }

        /// <summary>
        /// Inicia o stand-in do CyneRio no endereço do MelmeVo.exe.config e espera que ele esteja ouvindo.
        /// </summary>
        public void IniciaCyneRio()
        {
            ProcessStartInfo inicio = Inicio("CyneRio.exe");
            inicio.RedirectStandardOutput = true;
            _cyneRio = Process.Start(inicio);
            _cyneRio.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Ids dos processos que rodam um DALDADEXExplorer.exe (no Mono o nome deles é mono-sgen).
        /// </summary>
        public static int[] ProcessosDALDADEXExplorer()
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(nome => nome.All(char.IsDigit) && LinhaDeComando(nome).Contains("DALDADEXExplorer.exe")).Select(int.Parse).ToArray();
        }

        private static string LinhaDeComando(string processo)
        {
            try
            {
                return File.ReadAllText($"/proc/{processo}/cmdline");
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Troca o ImagePath do serviço no arquivo em que o Mono guarda o registro.
        /// </summary>
        public void TrocaImagePath(string de, string para)
        {
            string valores = Path.Combine(Pasta, "registro", "LocalMachine", "system", "currentcontrolset", "services", "daldadexexplorer", "values.xml");
            File.WriteAllText(valores, File.ReadAllText(valores).Replace(">" + de + "<", ">" + para + "<"));
        }

        private static void Limpa()
        {
            if (Directory.Exists(Helper.CaminhoPadraoCR))
            {
                Directory.Delete(Helper.CaminhoPadraoCR, true);
            }
        }

        public void Dispose()
        {
            foreach (Process processo in ProcessosDALDADEXExplorer().Select(Process.GetProcessById).Concat(new[] { _cyneRio }.Where(p => p != null)))
            {
                processo.Kill();
                processo.WaitForExit();
            }
            Limpa();
            Directory.Delete(Pasta, true);
        }
    }
}
