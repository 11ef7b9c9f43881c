using BRAMENEX.Common;
using System;
using System.Linq;
using System.ServiceProcess;

namespace MelmeVo
{
    /// <summary>
    /// Controlador do serviço WKSEXplorer.
    /// </summary>
    internal static class ControladorServico
    {
        /// <summary>
        /// Timeout das requisições ao serviço DALDADEXExplorer.exe em segundos.
        /// </summary>
        private const double TIMEOUT_REQUISICAO_SERVICO_SEGUNDOS = 30D;

        /// <summary>
        /// Obtém o controlador do serviço DALDADEXExplorer instalado.
        /// </summary>
        /// <returns>O controlador do serviço, ou null se ele não estiver instalado.</returns>
        internal static ServiceController GetServicoDALDADEXExplorer()
        {
            return ServiceController.GetServices().SingleOrDefault(s => string.Equals(s.ServiceName, "DALDADEXExplorer", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Dispara um início no serviço DALDADEXExplorer.exe se ele estiver parado.
        /// </summary>
        /// <returns>True se o serviço foi iniciado com êxito.</returns>
        internal static bool Inicia()
        {
            using (var servicoDALDADEXExplorer = GetServicoDALDADEXExplorer())
            {
                if(servicoDALDADEXExplorer == null)
                {
                    return false;
                }

                if (servicoDALDADEXExplorer.Status != ServiceControllerStatus.Running && servicoDALDADEXExplorer.Status != ServiceControllerStatus.StartPending && servicoDALDADEXExplorer.Status != ServiceControllerStatus.ContinuePending)
                {
                    servicoDALDADEXExplorer.Start();
                }
            }

            return true;
        }

        /// <summary>
        /// Dispara uma parada no serviço DALDADEXExplorer.exe se ele já não tiver parado.
        /// </summary>
        /// <returns>True se o serviço foi parado com êxito.</returns>
        internal static bool Para()
        {
            using (var servicoDALDADEXExplorer = GetServicoDALDADEXExplorer())
            {
                if(servicoDALDADEXExplorer == null)
                {
                    return false;
                }

                if (servicoDALDADEXExplorer.Status == ServiceControllerStatus.Running || servicoDALDADEXExplorer.Status == ServiceControllerStatus.StartPending || servicoDALDADEXExplorer.Status == ServiceControllerStatus.ContinuePending)
                {
                    try
                    {
                        servicoDALDADEXExplorer.Stop();

                        if (!ComparaEstadoServico(servicoDALDADEXExplorer, ServiceControllerStatus.Stopped))
                        {
                            Log.Error("Erro ao atualizar o serviço \"DALDADEXExplorer\". O serviço não respondeu à solicitação de parada.");
                            return false;
                        }
                    }
                    finally
                    {
                        var processosDALDADEXExplorer = System.Diagnostics.Process.GetProcessesByName("DALDADEXExplorer");
                        Log.InfoVerbose(string.Format("Há processos de nome {0}? {1}", "DALDADEXExplorer", processosDALDADEXExplorer.Any()));

                        if (processosDALDADEXExplorer.Any())
                        {
                            foreach (var processo in processosDALDADEXExplorer)
                            {
                                Log.InfoVerbose(string.Format("Matando o processo do executável {0} de ID {1}.", processo.ProcessName, processo.Id));
                                processo.Kill();
                                processo.WaitForExit();

                                if (processo.HasExited)
                                {
                                    Log.InfoVerbose(string.Format("O processo {0} de ID {1} foi finalizado com êxito!", processo.ProcessName, processo.Id));
                                }
                                else
                                {
                                    Log.Error(string.Format("O processo {0} de ID {1} não pôde ser finalizado!", processo.ProcessName, processo.Id));
                                }
                                processo.Dispose();
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compara se o serviço está no mesmo estado da <see cref="ServiceControllerStatus"/> recebida por parâmetro passado.
        /// </summary>
        /// <param name="service">A instância do serviço.</param>
        /// <param name="targetStatus">A <see cref="ServiceControllerStatus"/> de comparação.</param>
        /// <returns>True se o serviço atingiu o estado informado dentro do tempo limite.</returns>
        internal static bool ComparaEstadoServico(ServiceController service, ServiceControllerStatus targetStatus)
        {
            if (service == null)
            {
                return false;
            }

            try
            {
                service.WaitForStatus(targetStatus, TimeSpan.FromSeconds(TIMEOUT_REQUISICAO_SERVICO_SEGUNDOS));
                return true;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        }
    }
}
