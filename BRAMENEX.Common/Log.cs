using System;
using System.Diagnostics;
using System.IO;

using System.Reflection;

namespace BRAMENEX.Common
{
    /// <summary>
    /// Log de debug. Alimenta uma txt com a pasta e nome do executável que
    /// está rodando.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// The log sits next to the entry executable with a .log extension, for example
        /// "C:\App\Svc.exe" logs to "C:\App\Svc.log".
        /// </summary>
        private static readonly string _path = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".log");
        private static readonly object _lock = new object();
        /// <summary>
        /// The setting is read on first use and then cached for the life of the process, so later
        /// changes to it need a restart.
        /// </summary>
        private static bool? _gerarMensagensVerbosas = null;
        public static bool GerarMensagensVerbosas
        {
            get
            {
                if (!_gerarMensagensVerbosas.HasValue)
                {
                    _gerarMensagensVerbosas = Configuration.GerarMensagensVerbosas;
                    // Written once, when the setting is first read.
                    Info($"Modo verboso {(_gerarMensagensVerbosas.Value ? "ativado" : "desativado")} (configuração GerarMensagensVerbosas={_gerarMensagensVerbosas.Value})\n\n");
                }
                return _gerarMensagensVerbosas.Value;
            }
        }

        /// <summary>
        /// The lock serializes appends from threads of this process only. The timestamp's ffffff
        /// gives fractions of a second down to microseconds.
        /// </summary>
        private static void WriteLine(string message)
        {
            lock (_lock)
            {
                try
                {
                    using (StreamWriter w = File.AppendText(_path))
                    {
                        w.WriteLine(string.Format("{0:yyyy/MM/dd HH:mm:ss ffffff} => {1}", DateTime.Now, message));
                    }
                }
                catch (Exception ex)
                {
                    string nomeSistema = Assembly.GetEntryAssembly().GetName().Name;
                    // If writing the file fails, the error goes to the "WKSistemas" event log
                    // under the entry assembly's name. Exceptions from this fallback reach the
                    // caller.
                    if (!EventLog.SourceExists(nomeSistema))
                    {
                        EventLog.CreateEventSource(nomeSistema, "WKSistemas");
                    }

                    using (EventLog log = new EventLog("WKSistemas"))
                    {
                        log.Source = nomeSistema;
                        log.WriteEntry("Erro ao tentar gravar no arquivo de Log.\r\nMessage=" + ex.Message + "\r\nStackTrace=" + ex.StackTrace + "\r\nDados do Log=" + _path + "\r\nmessage-log" + message, EventLogEntryType.Error, 574864);
                    }
                }
            }
        }

        /// <summary>
        /// Gera log com nível ERROS
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message) => WriteLine("[ERRO] " + message);

        /// <summary>
        /// Gera log com nível ERROS
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message, Exception ex) => Error(message + " Message: " + ex.Message + ", StackTrace:\r\n" + ex.StackTrace);

        /// <summary>
        /// Gera log com nível INFORMATIVO
        /// </summary>
        /// <param name="message"></param>
        public static void Info(string message) => WriteLine("[INFO] " + message);

        /// <summary>
        /// Gera log com nível INFORMATIVO APENAS PARA O MODO VERBOSO
        /// </summary>
        /// <param name="message"></param>
        public static void InfoVerbose(string message)
        {
            // Reading the property the first time also writes one INFO line stating the mode.
            if (GerarMensagensVerbosas)
            {
                Info(message);
            }
        }
    }
}
