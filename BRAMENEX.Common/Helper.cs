using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace BRAMENEX.Common
{
    /// <summary>
    /// Caminhos padrão do CyneRio, download de arquivos e data de compilação de versões.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Pasta raiz dos arquivos do cliente (C:\ProgramData\CyneRio no Windows, /usr/share/CyneRio no Mono).
        /// </summary>
        public static string CaminhoPadraoCR => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CyneRio");

        /// <summary>
        /// Baixa o endereço para o diretório informado (criado se falta), com o nome de arquivo que encerra o caminho do endereço.
        /// </summary>
        public static async Task BaixaArquivo(Uri endereco, string diretorio, DownloadProgressChangedEventHandler progresso, AsyncCompletedEventHandler finalizado)
        {
            Directory.CreateDirectory(diretorio);
            using (WebClient webClient = new WebClient())
            {
                webClient.DownloadProgressChanged += progresso;
                webClient.DownloadFileCompleted += finalizado;
                await webClient.DownloadFileTaskAsync(endereco, Path.Combine(diretorio, Path.GetFileName(endereco.LocalPath)));
            }
        }

        /// <summary>
        /// Data de compilação que um número de versão automático carrega: Build é o número de dias
        /// desde 01/01/2000 e Revision, os segundos desde a meia-noite divididos por 2.
        /// </summary>
        public static string ToString(Version versao)
        {
            return new DateTime(2000, 1, 1).AddDays(versao.Build).AddSeconds(versao.Revision * 2D).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
