/*
 * Runs each MelmeVo.exe command under Mono through Ambiente, which gives every run its own
 * registry and temp folders. The tests then check exit codes, the JSON configuration, the
 * installed executable, MelmeVo.log and the DALDADEXExplorer processes found in /proc. Most tests
 * start the CyneRio process first, at the address MelmeVo.exe.config points to, so the download
 * can happen. The installed service is a registry key whose ImagePath is run as a process; while
 * that process lives, the service counts as running.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BRAMENEX.Common;
using Newtonsoft.Json.Linq;
using Xunit;
using static BRAMENEX.Common.ConfiguracaoMelmeVo;

namespace Tests
{
    /// <summary>
    /// Cada comando roda como o usuário o roda: mono MelmeVo.exe, lendo o código de saída
    /// (módulo 256 no Linux), os arquivos gravados e o MelmeVo.log.
    /// </summary>
    public class MelmeVoTests : IDisposable
    {
        /// <summary>
        /// Dispose kills the DALDADEXExplorer and CyneRio processes left by the test and removes
        /// the folders.
        /// </summary>
        private readonly Ambiente _ambiente = new Ambiente();

        private static JObject LeConfiguracao() => JObject.Parse(File.ReadAllText(ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao));

        /// <summary>
        /// Builds the expected Hash independently of Security.Hash, as Base64 of the SHA-256 of the
        /// UTF-8 text, e.g. of "usuario.teste" followed by "hash1".
        /// </summary>
        private static string Sha256(string texto) => Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(texto)));

        [Fact]
        public void AtualizarConfiguracoes_CriaArquivoValidoEReescreveOsHashes()
        {
            Assert.Equal(0, _ambiente.Executa(Comandos.AtualizarConfiguracoes, Ambiente.UsuarioEncriptado, "hash1"));
            JObject configuracao = LeConfiguracao();
            // The first argument decrypts to the stored Usuario, the second is kept as PassHash
            // unchanged, and Hash covers both concatenated.
            Assert.Equal(new[] { "usuario.teste", "hash1", Sha256("usuario.testehash1") }, new[] { (string)configuracao["Usuario"], (string)configuracao["PassHash"], (string)configuracao["Hash"] });
            Assert.True(Directory.Exists((string)configuracao["DiretorioDownloadImportados"]));

            // Running again over an existing file replaces PassHash and recomputes Hash.
            Assert.Equal(0, _ambiente.Executa(Comandos.AtualizarConfiguracoes, Ambiente.UsuarioEncriptado, "hash2"));
            configuracao = LeConfiguracao();
            Assert.Equal(new[] { "hash2", Sha256("usuario.testehash2") }, new[] { (string)configuracao["PassHash"], (string)configuracao["Hash"] });
        }

        [Fact]
        public void AtualizarConfiguracoes_FalhaComArquivoIlegivel()
        {
            Directory.CreateDirectory(Helper.CaminhoPadraoCR);
            // A directory at the configuration file's path makes the file impossible to write.
            Directory.CreateDirectory(ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao);

            // Codigo keeps the code modulo 256, as only that much reaches a Linux exit status.
            Assert.Equal(Ambiente.Codigo(CodigosRetorno.FalhaAtualizacaoConfiguracao), _ambiente.Executa(Comandos.AtualizarConfiguracoes, Ambiente.UsuarioEncriptado, "hash1"));
            Assert.Contains("Não foi possível atualizar as configurações", File.ReadAllText(Ambiente.ArquivoLog));
        }

        [Fact]
        public void ArgumentoDesconhecidoAusenteOuIncompleto_RetornaInconsistencia()
        {
            int inconsistencia = Ambiente.Codigo(CodigosRetorno.InconsistenciaArgumentos);
            // The Ambiente hash makes the argument unique, so the check cannot match a line an
            // earlier run left in the shared MelmeVo.log.
            Assert.Equal(inconsistencia, _ambiente.Executa("/desconhecido-" + _ambiente.GetHashCode()));
            Assert.Contains("\"/desconhecido-" + _ambiente.GetHashCode() + "\" é inválido", File.ReadAllText(Ambiente.ArquivoLog));
            // Running with no argument, or /instalar with only one of its two arguments, is
            // rejected too.
            Assert.Equal(inconsistencia, _ambiente.Executa());
            Assert.Equal(inconsistencia, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado));
        }

        [Fact]
        public void VerificarInstalado_RespondeNaoInstaladoAteOServicoSerRegistrado()
        {
            Assert.Equal(Ambiente.Codigo(CodigosRetorno.ServicoNaoInstalado), _ambiente.Executa(Comandos.VerificarInstalado));
            // Sem GerarMensagensVerbosas no MelmeVo.exe.config, as linhas de InfoVerbose não vão para o log.
            Assert.DoesNotContain("Verificando se o serviço DALDADEXExplorer está instalado", File.ReadAllText(Ambiente.ArquivoLog));

            // Sem o CyneRio, /instalar usa o DALDADEXExplorer.exe já baixado na pasta do MelmeVo, nunca o da pasta temporária.
            File.Copy(Path.Combine(Ambiente.Binarios, "DALDADEXExplorer.exe"), Path.Combine(_ambiente.Pasta, "DALDADEXExplorer.exe"));
            // The copy in TMPDIR is ignored. Without CyneRio and without a copy in
            // CaminhoPadraoMelmeVo, install fails and the service stays unregistered.
            Assert.Equal(Ambiente.Codigo(CodigosRetorno.ServicoNaoInstalado), _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash1"));
            Directory.CreateDirectory(ConfiguracaoWKExplorerRepository.CaminhoPadraoMelmeVo);
            File.Copy(Path.Combine(Ambiente.Binarios, "DALDADEXExplorer.exe"), Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoMelmeVo, "DALDADEXExplorer.exe"));
            // With the copy in CaminhoPadraoMelmeVo, install works without the download, and the
            // service then reports as installed.
            Assert.Equal(0, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash1"));
            Assert.Equal(0, _ambiente.Executa(Comandos.VerificarInstalado));
        }

        [Fact]
        public void Instalar_BaixaInstalaEIniciaOServicoUmaVezSo()
        {
            // Returns after the first console line, which CyneRio writes only once its endpoint
            // and download listener are open.
            _ambiente.IniciaCyneRio();
            Assert.Equal(0, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash1"));

            Assert.True(File.Exists(Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoMelmeVo, "DALDADEXExplorer.exe")));
            Assert.True(File.Exists(ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer));
            JObject configuracao = LeConfiguracao();
            Assert.Equal(new[] { "usuario.teste", Sha256("usuario.testehash1") }, new[] { (string)configuracao["Usuario"], (string)configuracao["Hash"] });
            // Exactly one process runs DALDADEXExplorer.exe; its id is kept for comparison.
            int processo = Assert.Single(Ambiente.ProcessosDALDADEXExplorer());

            // A second /instalar on an installed service returns 0 but changes nothing: PassHash
            // stays hash1 and the same process keeps running.
            Assert.Equal(0, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash2"));
            Assert.Equal("hash1", (string)LeConfiguracao()["PassHash"]);
            Assert.Equal(processo, Assert.Single(Ambiente.ProcessosDALDADEXExplorer()));
        }

        [Fact]
        public void VerificarAtualizacao_ComparaCaminhoEVersaoDoServicoInstalado()
        {
            _ambiente.IniciaCyneRio();
            // Before install, the check reports ServicoNaoInstalado even with CyneRio reachable.
            Assert.Equal(Ambiente.Codigo(CodigosRetorno.ServicoNaoInstalado), _ambiente.Executa(Comandos.VerificarAtualizacao));

            Assert.Equal(0, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash1"));
            Assert.Equal(0, _ambiente.Executa(Comandos.VerificarAtualizacao));

            int desatualizado = Ambiente.Codigo(CodigosRetorno.ServicoDesatualizado);
            string caminhoAntigo = Path.Combine(Helper.CaminhoPadraoCR, "DALDADEXExplorer.exe");
            // Pointing the registry ImagePath at the old path under the CyneRio folder makes the
            // service outdated although it is the same file version.
            _ambiente.TrocaImagePath(ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer, caminhoAntigo);
            Assert.Equal(desatualizado, _ambiente.Executa(Comandos.VerificarAtualizacao));

            _ambiente.TrocaImagePath(caminhoAntigo, ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer);
            // With the right path but the executable deleted, the service also reports outdated.
            File.Delete(ConfiguracaoWKExplorerRepository.CaminhoExecutavelDALDADEXExplorer);
            Assert.Equal(desatualizado, _ambiente.Executa(Comandos.VerificarAtualizacao));
        }

        [Fact]
        public void Atualizar_ParaReescreveEReiniciaOServico()
        {
            _ambiente.IniciaCyneRio();
            // Atualizar before any install fails with ErroDesconhecido and writes no configuration
            // file.
            Assert.Equal(Ambiente.Codigo(CodigosRetorno.ErroDesconhecido), _ambiente.Executa(Comandos.Atualizar, Ambiente.UsuarioEncriptado, "hash1"));
            Assert.False(File.Exists(ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao));

            Assert.Equal(0, _ambiente.Executa(Comandos.Instalar, Ambiente.UsuarioEncriptado, "hash1"));
            int anterior = Assert.Single(Ambiente.ProcessosDALDADEXExplorer());

            Assert.Equal(0, _ambiente.Executa(Comandos.Atualizar, Ambiente.UsuarioEncriptado, "hash2"));
            // On an installed service, Atualizar restarts it, so a new process id appears, and it
            // replaces PassHash, unlike a repeated /instalar.
            Assert.NotEqual(anterior, Assert.Single(Ambiente.ProcessosDALDADEXExplorer()));
            Assert.Equal("hash2", (string)LeConfiguracao()["PassHash"]);
        }

        public void Dispose() => _ambiente.Dispose();
    }
}
