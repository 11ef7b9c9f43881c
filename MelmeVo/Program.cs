using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.ServiceModel;
using System.Threading.Tasks;
using BRAMENEX.Common;
using MelmeVo.CyneRio;

namespace MelmeVo
{
    class WebService
    {
        public static CompatibilidadeComponente VerificaAtualizacaoDALDADEXExplorer()
        {
            CompatibilidadeComponente objeto = null;

            string caminhoArquivo = Path.Combine(ConfiguracaoWKExplorerRepository.CaminhoPadraoDALDADEXExplorer, "DALDADEXExplorer.exe");

            try
            {
                Version versao;

                try
                {
                    versao = File.Exists(caminhoArquivo) ? AssemblyName.GetAssemblyName(caminhoArquivo).Version : new Version();
                }
                catch (BadImageFormatException)
                {
                    versao = new Version();
                }


                CompatibilidadeComponente parametro = new CompatibilidadeComponente()
                {
                    VersaoDataAtual = Helper.ToVersaoData(versao)
                };

                //Invoca o webservice
                Service<ICyneRio>.Use(delegate (ICyneRio service)
                {
                    parametro = service.VerificaAtualizacaoDALDADEXExplorer(parametro);
                }, "", "");

                objeto = Helper.ToCompatibilidadeModel(parametro);
            }
            catch (FaultException<CRWCFFault> e)
            {
                Log.Error("Falha ao invocar o método VerificaAtualizacaoDALDADEXExplorer do WebService CyneRio", e);
            }
            catch (Exception e)
            {
                Log.Error("Exceção generalizada", e);
            }

            return objeto;
        }
        private static class Helper
        {
            public static VersaoData ToVersaoData(Version version)
            {
                return new VersaoData()
                {
                    Major = version.Major,
                    MajorRevision = version.MajorRevision,
                    Minor = version.Minor,
                    MinorRevision = version.MinorRevision,
                    Revision = version.Revision,
                    Build = version.Build,
                    VersaoDataCompilacao = BRAMENEX.Common.Helper.ToString(version)
                };
            }

            public static VersaoData ToVersaoDataModel(VersaoData versaoData)
            {
                if (versaoData == null)
                    return null;

                return new VersaoData
                {
                    Major = versaoData.Major,
                    MajorRevision = versaoData.MajorRevision,
                    Minor = versaoData.Minor,
                    MinorRevision = versaoData.MinorRevision,
                    Revision = versaoData.Revision,
                    Build = versaoData.Build,
                    VersaoDataCompilacao = versaoData.VersaoDataCompilacao
                };
            }

            public static CompatibilidadeComponente ToCompatibilidadeModel(CompatibilidadeComponente dadosVersaoClient)
            {
                CompatibilidadeComponente objeto = new CompatibilidadeComponente()
                {
                    VersaoDataAtual = ToVersaoDataModel(dadosVersaoClient.VersaoDataAtual),
                    DeveAtualizar = dadosVersaoClient.DeveAtualizar
                };

                if (dadosVersaoClient.DeveAtualizar)
                {
                    objeto.VersaoDataAtualizar = ToVersaoDataModel(dadosVersaoClient.VersaoDataAtualizar);
                }

                objeto.DownloadURL = dadosVersaoClient.DownloadURL;
                objeto.VersaoDataServidor = ToVersaoDataModel(dadosVersaoClient.VersaoDataServidor);

                return objeto;
            }
        }
    }
    class Helper
    {
        internal static void CriaDiretorioRaizServico()
        {
            DirectoryInfo directoryInfo = Directory.CreateDirectory(BRAMENEX.Common.Helper.CaminhoPadraoCR);

            // A conta NetworkService e as permissões NTFS só existem no Windows.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            FileSystemAccessRule accessRule = new FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.NetworkServiceSid, null), FileSystemRights.FullControl, AccessControlType.Allow);

            var security = directoryInfo.GetAccessControl();
            security.AddAccessRule(accessRule);

            directoryInfo.SetAccessControl(security);
        }
    }

    static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (!args.Any())
            {
                return Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.InconsistenciaArgumentos);
            }

            var input = args[0];

            switch (input)
            {
                case BRAMENEX.Common.ConfiguracaoMelmeVo.Comandos.Instalar:
                    if (args.Length == 3)
                    {
                        Log.InfoVerbose("Verificando se o serviço DALDADEXExplorer já está instalado antes de instalá-lo.");
                        if (ConfiguracaoWKExplorerRepository.DALDADEXExplorerInstalado)
                        {
                            Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.OK);
                            return Environment.ExitCode;
                        }

                        await InstaladorServico.BaixaComponenteAtualizado();
                        Log.InfoVerbose("Instalando o serviço DALDADEXExplorer.");

                        if (InstaladorServico.Instala(Security.Decrypt(args[1]), args[2]))
                            Log.InfoVerbose("O serviço DALDADEXExplorer foi instalado com êxito!");
                        else
                        {
                            Log.InfoVerbose("O serviço DALDADEXExplorer não foi instalado!");
                            Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.ServicoNaoInstalado);
                        }
                    }
                    else
                    {
                        return Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.InconsistenciaArgumentos);
                    }
                    break;

                case BRAMENEX.Common.ConfiguracaoMelmeVo.Comandos.Atualizar:
                    if (args.Length == 3)
                    {
                        await InstaladorServico.BaixaComponenteAtualizado();
                        Log.InfoVerbose("Atualizando o serviço DALDADEXExplorer.");

                        if (InstaladorServico.AtualizaServico(Security.Decrypt(args[1]), args[2]))
                            Log.InfoVerbose("O serviço DALDADEXExplorer foi atualizado com êxito!");
                        else
                        {
                            Log.InfoVerbose("O serviço DALDADEXExplorer não foi atualizado!");
                            // Mantém o ServicoDeletadoIndevidamente que AtualizaServico já tenha dado.
                            if (Environment.ExitCode == 0)
                                Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.ErroDesconhecido);
                        }
                    }
                    else
                    {
                        return Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.InconsistenciaArgumentos);
                    }
                    break;

                case BRAMENEX.Common.ConfiguracaoMelmeVo.Comandos.VerificarInstalado:
                    Log.InfoVerbose("Verificando se o serviço DALDADEXExplorer está instalado.");
                    if (!ConfiguracaoWKExplorerRepository.DALDADEXExplorerInstalado)
                        Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.ServicoNaoInstalado);
                    else
                        Log.InfoVerbose("O serviço DALDADEXExplorer está instalado!");

                    break;

                case BRAMENEX.Common.ConfiguracaoMelmeVo.Comandos.VerificarAtualizacao:
                    Log.InfoVerbose("Verificando se o serviço DALDADEXExplorer está atualizado.");
                    if (!ConfiguracaoWKExplorerRepository.DALDADEXExplorerInstalado)
                        Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.ServicoNaoInstalado);
                    else
                    {
                        if (InstaladorServico.NecessitaAtualizar())
                        {
                            Log.InfoVerbose("O serviço DALDADEXExplorer precisa ser atualizado!");
                            Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.ServicoDesatualizado);
                        }
                        else
                            Log.InfoVerbose("O serviço DALDADEXExplorer está atualizado.");
                    }
                    break;

                case BRAMENEX.Common.ConfiguracaoMelmeVo.Comandos.AtualizarConfiguracoes:
                    if (args.Length == 3)
                    {
                        Log.InfoVerbose("Atualizando as configurações do serviço DALDADEXExplorer!");
                        if (InstaladorServico.AtualizaConfiguracoes(Security.Decrypt(args[1]), args[2]))
                            Log.InfoVerbose("As configurações do serviço DALDADEXExplorer foram atualizadas!");
                        else
                            Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.FalhaAtualizacaoConfiguracao);
                    }
                    else
                    {
                        return Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.InconsistenciaArgumentos);
                    }
                    break;

                default:
                    Log.Error($"O argumento informado \"{args[0]}\" é inválido!");
                    Environment.ExitCode = Convert.ToInt32(BRAMENEX.Common.ConfiguracaoMelmeVo.CodigosRetorno.InconsistenciaArgumentos);
                    break;
            }

            return Environment.ExitCode;
        }
    }
}

namespace MelmeVo.CyneRio
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Serializable]
    [DataContract(Name = "TokenExpiredFault", Namespace = "http://schemas.datacontract.org/2004/07/WcfServiceCR")]
    public class TokenExpiredFault : CRWCFFault
    {
    }
}
