namespace BRAMENEX.Common
{
    /// <summary>
    /// Shape of the service's JSON settings file. The bool and int fields are nullable so that a
    /// missing JSON field stays null instead of false or 0, which lets Carregar reject it.
    /// </summary>
    public class ConfiguracaoWKExplorerModel
    {
        /// <summary>
        /// Habilitar sincronização com WKExplorer.
        /// </summary>
        public bool? HabilitarSincronizacao { get; set; }
        /// <summary>
        /// Tempo de sincronizacao em minutos.
        /// </summary>
        public int? TempoSincronizacaoMinutos { get; set; }
        /// <summary>
        /// Diretório de upload do serviço.
        /// </summary>
        public string DiretorioUpload { get; set; }
        /// <summary>
        /// Diretório de importação automática.
        /// </summary>
        public string DiretorioUploadImportacaoAutomatica { get; set; }
        /// <summary>
        /// Diretório de download do serviço.
        /// </summary>
        public string DiretorioDownload { get; set; }
        /// <summary>
        /// Diretório de arquivos importados do serviço.
        /// </summary>
        public string DiretorioDownloadImportados { get; set; }
        /// <summary>
        /// Diretório de arquivos não importados do serviço.
        /// </summary>
        public string DiretorioDownloadNaoImportados { get; set; }
        /// <summary>
        /// Diretorio de arquivos inválidos do serviço.
        /// </summary>
        public string DiretorioArquivosInvalidos { get; set; }

        /// <summary>
        /// Usuario do serviço (Nome de usuário do portal).
        /// </summary>
        public string Usuario { get; set; }
        /// <summary>
        /// Senha do serviço (vazio para executar a nível de máquina).
        /// </summary>
        public string PassHash { get; set; }
        /// <summary>
        /// Hash validador (Usuario + PassHash)
        /// </summary>
        public string Hash { get; set; }
    }
}
