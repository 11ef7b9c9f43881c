/*
 * Holds the process return codes and command-line switch strings that a configuration tool and its
 * caller share.
 */
namespace BRAMENEX.Common
{
    public class ConfiguracaoMelmeVo
    {
        public enum CodigosRetorno
        {
            OK = 0,
            /// <summary>
            /// Error codes start at 0x10000 and each following member adds one, so
            /// ServicoDesatualizado is 0x10001 and ErroDesconhecido is 0x10005.
            /// </summary>
            ServicoDeletadoIndevidamente = 0x10000,
            ServicoDesatualizado,
            ServicoNaoInstalado,
            FalhaAtualizacaoConfiguracao,
            SemPermissao,
            InconsistenciaArgumentos,
            ErroDesconhecido
        }
        
        public static class Comandos
        {
            public const string Instalar = "/instalar";
            public const string Atualizar = "/atualizar";
            public const string AtualizarConfiguracoes = "/atualizar_configuracoes";
            public const string VerificarAtualizacao = "/verificar_atualizacao";
            public const string VerificarInstalado = "/verificar_instalado";
        }
    }
}
