/*
 * Keeps the sync service's settings in a JSON file under Helper.CaminhoPadraoCR, creating it with
 * a default folder tree, reading and validating it, and rewriting its hash fields. Configuracao
 * caches the parsed model in static state and reloads it through Carregar only when the file's
 * last-write time moves past the stored one. Criar and AtualizaHashes write through Atualizar,
 * which bumps that time so the next read reloads from disk. ValidaConfiguracaoAtiva clears
 * _validarSenhaHash for the length of its call, so a reload inside it skips the password and hash
 * checks.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace BRAMENEX.Common
{
    public static class ConfiguracaoWKExplorerRepository
    {
        public const string NOME_SERVICO_WKSEXPLORER = "DALDADEXExplorer";
        public const string MOSTRAR_NOME_SERVICO_WKSEXPLORER = "ELDETEC Explorer";

        /// <summary>
        /// When true, Carregar rejects a blank PassHash, a blank Hash and a Hash that does not
        /// match the computed one.
        /// </summary>
        private static bool _validarSenhaHash = true;
        /// <summary>
        /// Cache shared by every caller; it is replaced only when a load succeeds.
        /// </summary>
        private static ConfiguracaoWKExplorerModel _configuracao;
        /// <summary>
        /// Last-write time seen at the last successful load; starting at MinValue makes the first
        /// access treat any returned timestamp as newer and load the file.
        /// </summary>
        private static DateTime _dataHoraAlteracaoArquivo = DateTime.MinValue;

        /// <summary>
        /// Queries the installed Windows services on each access and compares names
        /// case-insensitively, so "daldadexexplorer" also counts.
        /// </summary>
        public static bool DALDADEXExplorerInstalado => ServiceController.GetServices().SingleOrDefault(s => string.Equals(s.ServiceName, NOME_SERVICO_WKSEXPLORER, StringComparison.OrdinalIgnoreCase)) != null;

        public static string CaminhoPadraoDALDADEXExplorer => Path.Combine(Helper.CaminhoPadraoCR, NOME_SERVICO_WKSEXPLORER);

        public static string CaminhoPadraoMelmeVo => Path.Combine(Helper.CaminhoPadraoCR, "MelmeVo");

        /// <summary>
        /// Fixed location of the JSON file read by Configuracao and written by Atualizar.
        /// </summary>
        public static string PathConfiguracaoWKExplorerPadrao => Path.Combine(Helper.CaminhoPadraoCR, "ConfiguracaoWKExplorer.json");

        public static string CaminhoExecutavelDALDADEXExplorer => Path.Combine(CaminhoPadraoDALDADEXExplorer, "DALDADEXExplorer.exe");

        /// <summary>
        /// Default tree built by Criar under the common base path: Download with Importados and
        /// NaoImportados, Upload with ImportacaoAutomatica, and ArquivosInvalidos.
        /// </summary>
        private static string _diretorioDownloadPadrao => Path.Combine(Helper.CaminhoPadraoCR, "Download");

        private static string _diretorioDownloadImportados => Path.Combine(_diretorioDownloadPadrao, "Importados");

        private static string _diretorioDownloadNaoImportados => Path.Combine(_diretorioDownloadPadrao, "NaoImportados");

        private static string _diretorioUploadPadrao => Path.Combine(Helper.CaminhoPadraoCR, "Upload");

        private static string _diretorioUploadImportacaoAutomatica => Path.Combine(_diretorioUploadPadrao, "ImportacaoAutomatica");

        private static string _diretorioArquivosInvalidosPadrao => Path.Combine(Helper.CaminhoPadraoCR, "ArquivosInvalidos");

        public static ConfiguracaoWKExplorerModel Configuracao
        {
            get
            {
                var dataHoraAlteracaoArquivo = File.GetLastWriteTime(PathConfiguracaoWKExplorerPadrao);
                // A reload happens only when the file is newer than the stored time; a change that
                // leaves the timestamp as it was keeps the cached model.
                if (dataHoraAlteracaoArquivo > _dataHoraAlteracaoArquivo)
                {
                    _configuracao = Carregar();
                }

                // Reached only if Carregar did not throw, so after a failed load the stored time
                // stays behind and the next access tries again.
                _dataHoraAlteracaoArquivo = dataHoraAlteracaoArquivo;

                return _configuracao;
            }
        }

        /// <summary>
        /// Checks fields in order and stops at the first failure; the first checks throw
        /// FileNotFoundException or FormatException directly, while anything thrown inside the try,
        /// its own checks included, is rethrown at the catch as one FormatException.
        /// </summary>
        private static ConfiguracaoWKExplorerModel Carregar()
        {
            if (!File.Exists(PathConfiguracaoWKExplorerPadrao))
            {
                throw new FileNotFoundException($"Não foi encontrado arquivo de configuração do serviço. Arquivo: \"{PathConfiguracaoWKExplorerPadrao}\".");
            }

            string jsonRetorno = File.ReadAllText(PathConfiguracaoWKExplorerPadrao);
            if (string.IsNullOrWhiteSpace(jsonRetorno))
            {
                throw new FormatException("Arquivo de configuração do serviço vazio.");
            }

            ConfiguracaoWKExplorerModel retorno;
            try
            {
                // Unknown JSON members are ignored and absent ones stay null, which is why each
                // field is checked below.
                retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfiguracaoWKExplorerModel>(jsonRetorno);

                // A file whose content is just the JSON literal null deserializes to null and ends
                // here.
                if (retorno == null)
                {
                    throw new FormatException("Json do arquivo de configuração do serviço vazio.");
                }

                if (!retorno.HabilitarSincronizacao.HasValue)
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"HabilitarSincronizacao\" com valor inválido.");
                }
                
                if (!retorno.TempoSincronizacaoMinutos.HasValue)
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"TempoSincronizacaoMinutos\" com valor inválido.");
                }

                // The accepted range is 1 to 1440 inclusive: 0 or -5 fail here, 1440 passes the
                // next check and 1441 fails it.
                if (retorno.TempoSincronizacaoMinutos.Value <= 0)
                {
                    throw new ArgumentOutOfRangeException(string.Empty, "Campo \"TempoSincronizacaoMinutos\" tem que ser maior que 0.");
                }

                if (retorno.TempoSincronizacaoMinutos.Value > 1440)
                {
                    throw new ArgumentOutOfRangeException(string.Empty, "Campo \"TempoSincronizacaoMinutos\" tem que ser menor que 1440 minutos.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioDownload))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioDownload\" com valor inválido.");
                }

                // Each directory must be non-blank and already exist; Carregar never creates them,
                // Criar does.
                if (!Directory.Exists(retorno.DiretorioDownload))
                {
                    throw new DirectoryNotFoundException($"Diretório de download (\"{retorno.DiretorioDownload}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioDownloadImportados))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioDownloadImportados\" com valor inválido.");
                }

                if (!Directory.Exists(retorno.DiretorioDownloadImportados))
                {
                    throw new DirectoryNotFoundException($"Diretório de arquivos importados (\"{retorno.DiretorioDownloadImportados}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioDownloadNaoImportados))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioDownloadNaoImportados\" com valor inválido.");
                }

                if (!Directory.Exists(retorno.DiretorioDownloadNaoImportados))
                {
                    throw new DirectoryNotFoundException($"Diretório de arquivos não importados (\"{retorno.DiretorioDownloadNaoImportados}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioUpload))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioUpload\" com valor inválido.");
                }

                if (!Directory.Exists(retorno.DiretorioUpload))
                {
                    throw new DirectoryNotFoundException($"Diretório de upload (\"{retorno.DiretorioUpload}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioUploadImportacaoAutomatica))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioUploadImportacaoAutomatica\" com valor inválido.");
                }

                if (!Directory.Exists(retorno.DiretorioUploadImportacaoAutomatica))
                {
                    throw new DirectoryNotFoundException($"Diretório de importação automática (\"{retorno.DiretorioUploadImportacaoAutomatica}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.DiretorioArquivosInvalidos))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"DiretorioArquivosInvalidos\" com valor inválido.");
                }

                if (!Directory.Exists(retorno.DiretorioArquivosInvalidos))
                {
                    throw new DirectoryNotFoundException($"Diretório de Arquivos Inválidos (\"{retorno.DiretorioArquivosInvalidos}\") não existe.");
                }

                if (string.IsNullOrWhiteSpace(retorno.Usuario))
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"Usuario\" com valor inválido.");
                }

                // With _validarSenhaHash false, a blank PassHash and a blank Hash are both
                // accepted.
                if (string.IsNullOrWhiteSpace(retorno.PassHash) && _validarSenhaHash)
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"Senha\" com valor inválido.");
                }

                if (string.IsNullOrWhiteSpace(retorno.Hash) && _validarSenhaHash)
                {
                    throw new ArgumentNullException(string.Empty, "Campo \"Hash\" com valor inválido.");
                }

                // With validation on, Hash must equal Security.Hash applied to Usuario followed by
                // PassHash, the same formula Criar and AtualizaHashes write; the value is computed
                // even when the result is not checked.
                string hashGerado = Security.Hash(retorno.Usuario + retorno.PassHash);
                if (retorno.Hash != hashGerado && _validarSenhaHash)
                {
                    throw new ArgumentException("Campo \"Hash\" não confere.");
                }

            }
            catch (Exception ex)
            {
                // Only the inner exception's message and stack trace are copied into the text; the
                // exception itself is not attached.
                throw new FormatException($"Arquivo de configuração em formato inválido. Arquivo: \"{PathConfiguracaoWKExplorerPadrao}\", Message: \"{ex.Message}\", StackTrace:\r\n{ex.StackTrace}");
            }

            return retorno;
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing for a folder that exists, so rerunning keeps
        /// existing files; the write that follows replaces any current configuration with defaults.
        /// </summary>
        public static void Criar(string usuario, string encryptedPassHash)
        {
            Directory.CreateDirectory(Helper.CaminhoPadraoCR);

            Directory.CreateDirectory(_diretorioDownloadPadrao);
            Directory.CreateDirectory(_diretorioDownloadImportados);
            Directory.CreateDirectory(_diretorioDownloadNaoImportados);

            Directory.CreateDirectory(_diretorioUploadPadrao);
            Directory.CreateDirectory(_diretorioUploadImportacaoAutomatica);
            Directory.CreateDirectory(_diretorioArquivosInvalidosPadrao);
            // Defaults enable sync every minute and point each directory at the tree just created,
            // so the file passes Carregar's directory checks.
            Atualizar(new ConfiguracaoWKExplorerModel
            {
                HabilitarSincronizacao = true,
                TempoSincronizacaoMinutos = 1,
                DiretorioDownload = _diretorioDownloadPadrao,
                DiretorioDownloadImportados = _diretorioDownloadImportados,
                DiretorioDownloadNaoImportados = _diretorioDownloadNaoImportados,
                DiretorioUpload = _diretorioUploadPadrao,
                DiretorioUploadImportacaoAutomatica = _diretorioUploadImportacaoAutomatica,
                DiretorioArquivosInvalidos = _diretorioArquivosInvalidosPadrao,
                Usuario = usuario,
                PassHash = encryptedPassHash,
                Hash = Security.Hash(usuario + encryptedPassHash)
            });
        }

        /// <summary>
        /// Reports whether sync is enabled and usable: positive interval, existing download and
        /// upload folders and a non-blank user. Any exception, including a missing or invalid file,
        /// yields false instead of propagating.
        /// </summary>
        public static bool ValidaConfiguracaoAtiva()
        {
            try
            {
                // Password and hash checks are turned off so that a file without PassHash can
                // still count as active. The finally block turns them back on for later reloads.
                _validarSenhaHash = false;
                // Each use of Configuracao rechecks the timestamp; the relaxed checks matter only
                // when this call triggers a reload, otherwise the model cached by an earlier load
                // is used.
                if (Configuracao.HabilitarSincronizacao == true)
                {
                    if (Configuracao.TempoSincronizacaoMinutos > 0 && Directory.Exists(Configuracao.DiretorioDownload) && Directory.Exists(Configuracao.DiretorioUpload) && !string.IsNullOrWhiteSpace(Configuracao.Usuario))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs after the result is decided, on the true, false and exception paths alike.
                _validarSenhaHash = true;
            }
        }

        /// <summary>
        /// Serializes the whole model as indented JSON and overwrites the file; the new write time
        /// makes the next Configuracao access reload and revalidate it.
        /// </summary>
        private static void Atualizar(ConfiguracaoWKExplorerModel model)
        {
            string jsonConfiguracao = Newtonsoft.Json.JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(PathConfiguracaoWKExplorerPadrao, jsonConfiguracao);
        }

        /// <summary>
        /// Replaces PassHash and Hash while keeping every other setting; throws whatever
        /// Configuracao throws if the current file cannot be loaded.
        /// </summary>
        public static void AtualizaHashes(string usuario, string encryptedPassHash)
        {
            // Configuracao returns the cached instance, so the next two lines change it in memory
            // before it is written back.
            ConfiguracaoWKExplorerModel cfgModel = Configuracao;
            Configuracao.PassHash = encryptedPassHash;
            Configuracao.Hash = Security.Hash(usuario + encryptedPassHash);
            Atualizar(cfgModel);
        }
    }
}
