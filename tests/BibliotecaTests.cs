/*
 * Exercises the BRAMENEX.Common library in-process: loading, caching and validating the JSON
 * configuration, the recursive file listing, config lookups, Base64 and the assembly resolver. The
 * repository tests share one fixed file path. Each gets a fresh Ambiente that clears
 * Helper.CaminhoPadraoCR before and after the test. Every write goes through Grava, so the file's
 * last-write time only moves forward, because the repository reloads only a newer file.
 * DadosArquivosDiretoriosTests works in its own random temp folder and deletes it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRAMENEX.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ConfiguracaoWKExplorerRepositoryTests : IDisposable
    {
        // O repositório guarda o modelo e só recarrega um arquivo com data de alteração mais nova:
        // cada escrita do teste avança essa data.
        private static DateTime _dataAlteracao = DateTime.Now.AddDays(1);
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with an empty CyneRio folder.
        /// </summary>
        private readonly Ambiente _ambiente = new Ambiente();
        private static string Arquivo => ConfiguracaoWKExplorerRepository.PathConfiguracaoWKExplorerPadrao;

        /// <summary>
        /// The stamp comes from a static counter that starts a day ahead and grows one minute per
        /// call. Each write is therefore newer than every earlier one in the run, even when two
        /// writes fall in the same clock tick: the first call stamps now + 1 day + 1 min.
        /// </summary>
        private static void Grava(JObject json)
        {
            File.WriteAllText(Arquivo, json.ToString());
            _dataAlteracao = _dataAlteracao.AddMinutes(1);
            File.SetLastWriteTime(Arquivo, _dataAlteracao);
        }

        /// <summary>
        /// Lets the repository create the file for "usuario"/"senha". It then rewrites the same
        /// JSON through Grava, so the file's time comes from the same rising counter as later
        /// writes.
        /// </summary>
        private static JObject Cria()
        {
            ConfiguracaoWKExplorerRepository.Criar("usuario", "senha");
            JObject json = JObject.Parse(File.ReadAllText(Arquivo));
            Grava(json);
            return json;
        }

        [Fact]
        public void Configuracao_CarregaArquivoCriadoERecarregaSoQuandoMaisNovo()
        {
            Cria();
            ConfiguracaoWKExplorerModel configuracao = ConfiguracaoWKExplorerRepository.Configuracao;
            // A file made by Criar has sync enabled every 1 minute and keeps the given password
            // unchanged as PassHash.
            Assert.Equal(new object[] { true, 1, "usuario", "senha" }, new object[] { configuracao.HabilitarSincronizacao, configuracao.TempoSincronizacaoMinutos, configuracao.Usuario, configuracao.PassHash });
            Assert.True(Directory.Exists(configuracao.DiretorioUploadImportacaoAutomatica));

            File.WriteAllText(Arquivo, "{}");
            // The empty object gets the same time as the last Grava, so the repository must hand
            // back the cached instance without parsing the invalid file.
            File.SetLastWriteTime(Arquivo, _dataAlteracao);
            Assert.Same(configuracao, ConfiguracaoWKExplorerRepository.Configuracao);

            // Once the time moves forward, the empty object is read and rejected.
            Grava(new JObject());
            Assert.Throws<FormatException>(() => ConfiguracaoWKExplorerRepository.Configuracao);
        }

        /// <summary>
        /// Each case changes one field of a valid file; a null value removes the field instead of
        /// setting it. A minutes value of 0 or 1441 is rejected, and an edited Hash no longer
        /// matches the other fields.
        /// </summary>
        [Theory]
        [InlineData("HabilitarSincronizacao", null, "\"HabilitarSincronizacao\" com valor inválido")]
        [InlineData("TempoSincronizacaoMinutos", 0, "maior que 0")]
        [InlineData("TempoSincronizacaoMinutos", 1441, "menor que 1440")]
        [InlineData("DiretorioDownloadNaoImportados", "/nao/existe", "(\"/nao/existe\") não existe")]
        [InlineData("Hash", "outro", "\"Hash\" não confere")]
        public void Configuracao_RejeitaArquivoInvalido(string campo, object valor, string mensagem)
        {
            JObject json = Cria();
            if (valor == null)
            {
                json.Remove(campo);
            }
            else
            {
                json[campo] = JToken.FromObject(valor);
            }
            Grava(json);

            // The message is matched as a substring, so only the quoted part has to stay in the
            // repository's error text.
            Assert.Contains(mensagem, Assert.Throws<FormatException>(() => ConfiguracaoWKExplorerRepository.Configuracao).Message);
        }

        [Fact]
        public void ValidaConfiguracaoAtiva_AceitaArquivoSemPassHashSoNaPropriaCarga()
        {
            JObject json = Cria();
            json.Remove("PassHash");
            Grava(json);
            Assert.True(ConfiguracaoWKExplorerRepository.ValidaConfiguracaoAtiva());

            // Rewriting the same JSON only advances the time, forcing a reload through
            // Configuracao, which rejects the missing password that the first load accepted.
            Grava(json);
            Assert.Contains("\"Senha\" com valor inválido", Assert.Throws<FormatException>(() => ConfiguracaoWKExplorerRepository.Configuracao).Message);
        }

        public void Dispose() => _ambiente.Dispose();
    }

    public class DadosArquivosDiretoriosTests : IDisposable
    {
        /// <summary>
        /// A folder that Buscar_RecusaDiretorioVazioOuInexistente never creates, so it is known not
        /// to exist there.
        /// </summary>
        private readonly string _pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        [Fact]
        public void Buscar_ListaArquivosAntesDasSubpastasComMD5ETamanho()
        {
            Directory.CreateDirectory(Path.Combine(_pasta, "sub"));
            File.WriteAllText(Path.Combine(_pasta, "a.txt"), "abc");
            File.WriteAllText(Path.Combine(_pasta, "sub", "b.txt"), "");

            // Fora do Windows o caminho base (retirado com "\") fica no nome.
            List<DadosArquivosDiretorios> lista = DadosArquivosDiretorios.Buscar(_pasta);
            // Files come before their folder's subfolders, each subfolder followed by its own
            // files. A directory entry has an empty hash, size 0 and a name ending in a backslash.
            // The hashes are uppercase hex MD5 of "abc" and of the empty file.
            Assert.Equal(new[] { "a.txt|900150983CD24FB0D6963F7D28E17F72|False|3", "sub\\||True|0", "b.txt|D41D8CD98F00B204E9800998ECF8427E|False|0" },
                lista.Select(d => $"{Path.GetFileName(d.NomeArquivoDiretorio)}|{d.HashArquivo}|{d.EhDiretorio}|{d.TamanhoArquivo}"));
            // The directory name is the full path joined to a backslash, so on Linux it mixes "/"
            // and "\".
            Assert.Equal(Path.Combine(_pasta, "sub") + "\\", lista[1].NomeArquivoDiretorio);

            // With true, directory entries are left out, but files inside subfolders are still
            // listed.
            Assert.Equal(new[] { "a.txt", "b.txt" }, DadosArquivosDiretorios.Buscar(_pasta, true).Select(d => Path.GetFileName(d.NomeArquivoDiretorio)));
        }

        [Fact]
        public void Buscar_RecusaDiretorioVazioOuInexistente()
        {
            // A blank path is an argument error, while a well-formed path to a missing folder
            // gives DirectoryNotFoundException.
            Assert.Throws<ArgumentException>(() => DadosArquivosDiretorios.Buscar(" "));
            Assert.Throws<DirectoryNotFoundException>(() => DadosArquivosDiretorios.Buscar(_pasta));
        }

        public void Dispose()
        {
            if (Directory.Exists(_pasta))
            {
                Directory.Delete(_pasta, true);
            }
        }
    }

    public class ConfigurationTests
    {
        [Fact]
        public void StringConfigParaArray_RemoveEspacosEEntradasVazias()
        {
            Assert.Equal(new[] { "http://a/", "http://b/" }, Configuration.EndpointsPrincipais);
            // Spaces inside entries are removed and empty entries between semicolons skipped: " a
            // b ; ;c " gives "ab" and "c", and null gives an empty array.
            Assert.Equal(new[] { "ab", "c" }, Configuration.StringConfigParaArray(" a b ; ;c "));
            Assert.Empty(Configuration.StringConfigParaArray(null));
        }

        [Fact]
        public void GetConfig_UsaOValorPadraoSoSemAChave()
        {
            Assert.Equal(1500, Configuration.TimeoutTesteEndpointsMilissegundos);
            Assert.Equal(10000, Configuration.WSLoggerRequestTimeout);
            Assert.Null(Configuration.EndpointFixo);
        }

        [Fact]
        public void GetHttpBinding_BuscaPeloNomeSemDiferenciarMaiusculas()
        {
            // The name lookup ignores case. An unknown or empty name gives null, which
            // Service<T>.Use replaces with a default BasicHttpBinding.
            Assert.Equal(12345, Configuration.GetHttpBinding("cynerioBINDING").MaxReceivedMessageSize);
            Assert.Null(Configuration.GetHttpBinding("Outro"));
            Assert.Null(Configuration.GetHttpBinding(""));
        }
    }

    public class Base64AssemblyHelperTests
    {
        [Fact]
        public void Base64_CodificaTextoEmUTF8EDecodificaDeVolta()
        {
            // Text goes through UTF-8, so the four characters of "ação" become six bytes and eight
            // Base64 characters.
            Assert.Equal("YcOnw6Nv", Base64.Base64Encode("ação"));
            Assert.Equal("ação", Base64.Base64Decode("YcOnw6Nv"));
            // The byte overloads round-trip values at both ends of the byte range.
            Assert.Equal(new byte[] { 0, 255, 7 }, Base64.Base64DecodeBytes(Base64.Base64Encode(new byte[] { 0, 255, 7 })));
        }

        [Fact]
        public void LoadAssembliesFromResources_ServeNewtonsoftDosRecursosENullParaDesconhecido()
        {
            // Given a full display name, the handler returns the Newtonsoft.Json assembly kept in
            // resources; a name it has no resource for gives null.
            Assert.Equal("Newtonsoft.Json", AssemblyHelper.LoadAssembliesFromResources(null, new ResolveEventArgs("Newtonsoft.Json, Version=13.0.0.0, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed")).GetName().Name);
            Assert.Null(AssemblyHelper.LoadAssembliesFromResources(null, new ResolveEventArgs("Desconhecido")));
        }
    }
}
