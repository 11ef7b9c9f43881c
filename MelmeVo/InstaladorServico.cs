using BRAMENEX.Common;
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Net;
using System.ServiceProcess;
using System.Threading.Tasks;
using MelmeVo.CyneRio;
using static BRAMENEX.Common.ConfiguracaoMelmeVo;

namespace MelmeVo
{
    /// <summary>
    /// Controlador da operação instalação/atualização/remoção do DALDADEXExplorer.exe.
    /// </summary>
    internal static class InstaladorServico
    {
        /// <summary>
        /// Caminho da pasta de instalação antiga do DALDADEXExplorer.exe.
        /// </summary>
        private static string CAMINHO_WKSEXPLORER_ANTIGO = Path.Combine(BRAMENEX.Common.Helper.CaminhoPadraoCR, "DALDADEXExplorer.exe");
        
        /// <summary>
        /// Constante do nome do Arquivo do DALDADEXExplorer.
        /// </summary>
        internal const string NOME_ARQUIVO_WKSEXPLORER = "DALDADEXExplorer.exe";

        /// <summary>
        /// Constante do nome do arquivo de configuração do DALDADEXExplorer.
        /// </summary>
        internal const string NOME_ARQUIVO_CONFIGURACAO_WKSEXPLORER = "DALDADEXExplorer.exe.config";

        /// <summary>
        /// Caminho da pasta em que o DALDADEXExplorer estará armazenado (a do MelmeVo: a pasta temporária é gravável por outros programas).
        /// </summary>
        private static string _caminhoPastaDALDADEXExplorer = ConfiguracaoWKExplorerRepository.CaminhoPadraoMelmeVo;

        /// <summary>
        /// Caminho completo do arquivo do DALDADEXExplorer do qual será baixado.
        /// </summary>
        private static string _caminhoCompletoArquivoDALDADEXExplorer = Path.Combine(_caminhoPastaDALDADEXExplorer, "DALDADEXExplorer.exe");

        /// <summary>
        /// Caminho completo do arquivo de configuração do DALDADEXExplorer do qual será baixado.
        /// </summary>
        private static string _caminhoCompletoArquivoConfiguracaoDALDADEXExplorer = Path.Combine(_caminhoPastaDALDADEXExplorer, "DALDADEXExplorer.exe.config");

        /// <summary>
        /// Instala os arquivos DALDADEXExplorer.exe e DALDADEXExplorer.exe.config no diretório de instalação específico.
        /// </summary>
        /// <returns>True se os arquivos puderam ser atualizados com sucesso.</returns>
        private static bool InstalaArquivosDALDADEXExplorer()
        {
            //garante que o diretório raiz do serviço exista.
            Helper.CriaDiretorioRaizServico();
            //cria a pasta padrão do DALDADEXExplorer
            Directory.CreateDirectory(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer);

            #region Trecho que garante que o arquivo de DALDADEXExplorer.exe será copiado
            if (!File.Exists(_caminhoCompletoArquivoDALDADEXExplorer))
            {
                Log.Error("Não foi possível instalar o arquivo DALDADEXExplorer.exe porque ele não foi encontrado.");
                return false;
            }
            File.Copy(_caminhoCompletoArquivoDALDADEXExplorer, ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer, true);
            #endregion

            #region Trecho que garante que o arquivo de configuração será copiado.
            if (File.Exists(_caminhoCompletoArquivoConfiguracaoDALDADEXExplorer))
            {
                File.Copy(_caminhoCompletoArquivoConfiguracaoDALDADEXExplorer, Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, NOME_ARQUIVO_CONFIGURACAO_WKSEXPLORER), true);
            }
            else
            {
                Log.InfoVerbose("Não foi possível instalar o arquivo DALDADEXExplorer.exe.config porque ele não foi encontrado.");
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Atualiza o serviço DALDADEXExplorer.exe caso já esteja instalado.
        /// </summary>
        /// <param name="usuario">O login do usuário.</param>
        /// <param name="encryptedPassHash">A senha encriptada do usuário.</param>
        /// <returns>True se executou corretamente.</returns>
        internal static bool AtualizaServico(string usuario, string encryptedPassHash)
        {
            try
            {
                using (var servicoDALDADEXExplorer = ControladorServico.GetServicoDALDADEXExplorer())
                {
                    #region Trecho de código para quando o serviço não estiver instalado.
                    if (servicoDALDADEXExplorer == null)
                    {
                        return false;
                    }
                    #endregion
                    if (servicoDALDADEXExplorer.StartType == ServiceStartMode.Disabled)
                    {
                        Log.InfoVerbose("O serviço DALDADEXExplorer foi indevidamente excluído. Instalando-o novamente...");
                        Environment.ExitCode = Convert.ToInt32(CodigosRetorno.ServicoDeletadoIndevidamente);
                        //Verifica se o serviço está rodando. Se ele estiver, disparar uma parada e em seguida, reiniciá-lo
                        if (!ControladorServico.Para())
                        {
                            Log.Error("Erro ao parar o serviço \"DALDADEXExplorer\"!\nPonto de falha:\n" + Environment.StackTrace);
                        }
                        return false;
                    }
                    else
                    {
                        //Verifica se o serviço está rodando. Se ele estiver, disparar uma parada e em seguida, reiniciá-lo.
                        if (!ControladorServico.Para())
                        {
                            Log.Error("Erro ao parar o serviço \"DALDADEXExplorer\"!\nPonto de falha:\n" + Environment.StackTrace);
                            return false;
                        }
                    }
                }

                using (var servicoDALDADEXExplorer = ControladorServico.GetServicoDALDADEXExplorer())
                {
                    if(servicoDALDADEXExplorer == null)
                    {
                        return false;
                    }

                    #region Trecho de código que faz a escrita do config

                    ConfiguracaoWKExplorerRepository.Criar(usuario, encryptedPassHash);

                    #endregion

                    #region Trecho de código que instala os arquivos do DALDADEXExplorer
                    if (!InstalaArquivosDALDADEXExplorer())
                    {
                        return false;
                    }
                    #endregion
                    #region Trecho para instalar novamente o serviço no caso do serviço ter sido findo antes do instalador
                    Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\DALDADEXExplorer", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (regKey == null)
                    {
                        // Registra o executável como um serviço
                        ManagedInstallerClass.InstallHelper(new string[] { Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, NOME_ARQUIVO_WKSEXPLORER) });
                    }
                    else
                    {
                        regKey.SetValue("ImagePath", Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, NOME_ARQUIVO_WKSEXPLORER));
                        regKey.Close();
                    }
                    #endregion
                    if (!ControladorServico.Inicia())
                    {
                        Log.Error("Erro ao iniciar o serviço \"DALDADEXExplorer\"!\nPonto de falha:\n" + Environment.StackTrace);
                        return false;
                    }

                    if (!ControladorServico.ComparaEstadoServico(servicoDALDADEXExplorer, ServiceControllerStatus.Running))
                    {
                        Log.Error("Erro ao atualizar o serviço \"DALDADEXExplorer\". O serviço não respondeu à solicitação de início.");
                        return false;
                    }
                }
            }
            catch(BadImageFormatException e)
            {
                File.Delete(ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer);
                Log.Error("Erro ao atualizar o serviço \"DALDADEXExplorer\". O executável é inválido.", e);
                return false;
            }
            catch (Exception e)
            {
                Log.Error("Erro ao atualizar o serviço \"DALDADEXExplorer\".", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Atualizar apenas o arquivo de configurações do serviço DALDADEXExplorer se necessário.
        /// </summary>
        /// <param name="username">O nome de usuário do serviço instalado/configurado.</param>
        /// <param name="encryptedPassHash">A senha encriptada do serviço.</param>
        /// <returns>True caso as configurações tenham sigo verificadas e atualizadas com sucesso.</returns>
        internal static bool AtualizaConfiguracoes(string username, string encryptedPassHash)
        {
            try
            {
                #region criamos o arquivo de configuração do DALDADEXExplorer caso ele não exista

                if (!File.Exists(ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao))
                {
                    Log.InfoVerbose("Criando o arquivo " + ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao);
                    ConfiguracaoWKExplorerRepository.Criar(username, encryptedPassHash);
                }

                #endregion

                if (ConfiguracaoWKExplorerRepository.ValidaConfiguracaoAtiva()
                    && ConfiguracaoWKExplorerRepository.Configuracao.PassHash != encryptedPassHash)
                {
                    Log.InfoVerbose("Atualizando hashes");
                    ConfiguracaoWKExplorerRepository.AtualizaHashes(username, encryptedPassHash);
                }
            }
            catch (Exception e)
            {
                Log.Error("Não foi possível atualizar as configurações do serviço \"DALDADEXExplorer\".", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Instala o serviço DALDADEXExplorer.exe se ele ainda não estiver instalado.
        /// </summary>
        /// <param name="usuario">O login do usuário.</param>
        /// <param name="encryptedPassHash">A senha encriptada do usuário.</param>
        /// <returns>True se executou corretamente.</returns>
        internal static bool Instala(string usuario, string encryptedPassHash)
        {
            try
            {
                using (var servicoDALDADEXExplorer = ControladorServico.GetServicoDALDADEXExplorer())
                {
                    #region Trecho de código para quando o serviço já estiver instalado.
                    if (servicoDALDADEXExplorer != null)
                    {
                        return false;
                    }
                    #endregion

                    #region Trecho de código que faz a escrita do config

                    ConfiguracaoWKExplorerRepository.Criar(usuario, encryptedPassHash);

                    #endregion
                    #region Trecho de código que instala os arquivos do DALDADEXExplorer
                    if (!InstalaArquivosDALDADEXExplorer())
                    {
                        return false;
                    }
                    #endregion
                    #region Trecho para instalar o serviço
                    Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\DALDADEXExplorer", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (regKey == null)
                    {
                        // Registra o executável como um serviço
                        ManagedInstallerClass.InstallHelper(new string[] { Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, NOME_ARQUIVO_WKSEXPLORER) });
                    }
                    else
                    {
                        regKey.SetValue("ImagePath", Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, NOME_ARQUIVO_WKSEXPLORER));
                        regKey.Close();
                    }
                    #endregion
                }

                using (var servicoDALDADEXExplorer = ControladorServico.GetServicoDALDADEXExplorer())
                {
                    if(servicoDALDADEXExplorer == null)
                    {
                        return false;
                    }
                    if (!ControladorServico.Inicia())
                    {
                        Log.Error("Erro ao iniciar o serviço \"DALDADEXExplorer\"!\nPonto de falha:\n" + Environment.StackTrace);
                        return false;
                    }

                    if (!ControladorServico.ComparaEstadoServico(servicoDALDADEXExplorer, ServiceControllerStatus.Running))
                    {
                        Log.Error("Erro ao instalar o serviço \"DALDADEXExplorer\". O serviço não respondeu à solicitação de início.");
                        return false;
                    }
                }
            }
            catch (BadImageFormatException e)
            {
                File.Delete(ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer);
                Log.Error("O serviço \"DALDADEXExplorer\" não foi instalado. O executável é inválido.", e);
                return false;
            }
            catch (Exception e)
            {
                Log.Error("O serviço \"DALDADEXExplorer\" não foi instalado.", e);
                return false;
            }
            return true;

        }

        private static void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesRecebidos = e.BytesReceived;
            double bytesTotais = e.TotalBytesToReceive;

            Log.InfoVerbose($"Progress: {int.Parse(Math.Truncate((bytesRecebidos / bytesTotais) * 100).ToString())}");
        }

        private static void WebClientDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
                Log.Error((e.Error.InnerException ?? e.Error).ToString());

            Log.InfoVerbose("Download finalizado");
        }

        /// <summary>
        /// Método que verifica se existe uma versão mais atualizada do DALDADEXExplorer.
        /// </summary>
        /// <returns>Retorna true se uma versão mais antiga do DALDADEXExplorer.exe estiver instalada</returns>
        internal static bool NecessitaAtualizar()
        {
            #region Trecho que verifica se está usando o componente antigo DALDADEXExplorer.exe
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\DALDADEXExplorer");
            if (regKey == null)
            {
                return false;
            }

            string imagePath = Convert.ToString(regKey.GetValue("ImagePath"))?.Replace("\"", string.Empty);
            regKey.Close();

            if (imagePath == string.Empty)
            {
                Log.Error("O ImagePath do serviço DALDADEXExplorer está vazio!");
                return false;
            }
            //Se o caminho for o mesmo do DALDADEXExplorer antigo, ele deve ser substituido pelo novo
            if (imagePath == CAMINHO_WKSEXPLORER_ANTIGO)
			{
                Log.InfoVerbose("O serviço DALDADEXExplorer está configurado para carregar a partir de um caminho antigo!");
                return true;
            }
            #endregion

            return WebService.VerificaAtualizacaoDALDADEXExplorer()?.DeveAtualizar ?? false;
        }

        /// <summary>
        /// Método que baixa e configura a última versão do componente DALDADEXExplorer caso ele seja mais recente que o já instalado.
        /// </summary>
        /// <returns>Retorna <see cref="CodigosRetorno.OK"/> se o componente foi baixado com sucesso, caso contrário retorna um código de retorno de erro.</returns>
        internal static Task BaixaComponenteAtualizado()
        {
            CompatibilidadeComponente compatibilidade = WebService.VerificaAtualizacaoDALDADEXExplorer();

            if (compatibilidade == null)
            {
                return Task.FromResult<CodigosRetorno>(CodigosRetorno.ErroDesconhecido);
            }
            Log.InfoVerbose("DownloadURL: " + compatibilidade.DownloadURL);

            if (compatibilidade.DeveAtualizar || !File.Exists(_caminhoCompletoArquivoDALDADEXExplorer))
            {
                Log.InfoVerbose("Baixando o componente DALDADEXExplorer mais atualizado.");

                return BRAMENEX.Common.Helper.BaixaArquivo(new Uri(compatibilidade.DownloadURL),
                                                   _caminhoPastaDALDADEXExplorer,
                                                   new DownloadProgressChangedEventHandler(WebClientDownloadProgressChanged),
                                                   new AsyncCompletedEventHandler(WebClientDownloadFileCompleted));
            }

            return Task.FromResult<CodigosRetorno>(CodigosRetorno.OK);
        }

    }
}
