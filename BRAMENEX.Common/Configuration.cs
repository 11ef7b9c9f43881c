using System;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel.Configuration;
using System.ServiceModel;

namespace BRAMENEX.Common
{
    /// <summary>
    /// Typed access to appSettings and WCF binding configuration.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// TimeOut de testes de end-point (em Milissegundos)
        /// </summary>
        public static int TimeoutTesteEndpointsMilissegundos => GetConfig<int>("TimeoutTesteEndpointsMilissegundos", 30000);

        /// <summary>
        /// TimeOut do request do logger (em Milissegundos)
        /// </summary>
        public static int WSLoggerRequestTimeout => GetConfig<int>("WSLoggerRequestTimeout", 10000);

        /// <summary>
        /// Intervalo entre tentativas de envio do log (em Milissegundos)
        /// </summary>
        public static int WSLoggerFlushInterval => GetConfig<int>("WSLoggerFlushInterval", 10000);

        /// <summary>
        /// Gerar mensagens verbosas (de nível informativo)
        /// </summary>
        public static bool GerarMensagensVerbosas => GetConfig<bool>("GerarMensagensVerbosas", false);

        /// <summary>
        /// Gerar Logs Mais Detalhados
        /// </summary>
        public static bool GerarLogsMaisDetalhados => GetConfig<bool>("GerarLogsMaisDetalhados", false);

        /// <summary>
        /// Ignora verificaoção de atualizações do Windows Update
        /// </summary>
        public static bool IgnoraExisteAtualizacoesWindowsUpdate => GetConfig<bool>("IgnoraExisteAtualizacoesWindowsUpdate", false);

        /// <summary>
        /// Considerar o intervalo de sincronização como segundos
        /// </summary>
        public static bool TempoSincronizacaoEmSegundos => GetConfig<bool>("TempoSincronizacaoEmSegundos", false);
        /// <summary>
        /// Listar todos os módulos
        /// </summary>
        public static bool ListarTodosModulos => GetConfig<bool>("ListarTodosModulos", false);

        /// <summary>
        /// Ignora a execução em ambiente Azure (útil para troubleshooting)
        /// </summary>
        public static bool IgnorarAzure => GetConfig<bool>("IgnorarAzure", false);

        /// <summary>
        /// Mostrar mensagens em caixa de msg em vez de escrever em console
        /// </summary>
        public static bool WSLoggerShowMessageBox => GetConfig<bool>("WSLoggerShowMessageBox", false);

        /// <summary>
        /// Desativar log SQL
        /// </summary>
        public static bool DesativarLogSQL => GetConfig<bool>("DesativarLogSQL", false);

        /// <summary>
        /// Se terá que usar nova criptografia de comunicação com o Portal
        /// </summary>
        public static bool UsarNovaCriptografia => GetConfig<bool>("UsarNovaCriptografia", false);

        /// <summary>
        /// Cultura a ser utilizada na aplicação
        /// </summary>
        public static string DefaultCulture => GetConfig<string>("DefaultCulture", "en-US");

        /// <summary>
        /// Endereço do Portal para ser usado na máquina de homologação
        /// </summary>
        public static string PortalAddressFixo => GetConfig<string>("FixedPortalAddress", "");

        /// <summary>
        /// An empty string, not null, means the address is not configured.
        /// </summary>
        public static string PortalAddressPrincipal => GetConfig<string>("PortalAddressPrincipal", "");

        public static string PortalAddressAlternativo => GetConfig<string>("PortalAddressAlternativo", "");

        /// <summary>
        /// Endereço adicional para ser usado em testes.
        /// </summary>
        public static string EndpointTeste => GetConfig<string>("TestEndpoint", null);

        /// <summary>
        /// Endereço fixo do end-point a ser usado no modelo de configuração antigo (Service Reference Diferente por Cliente)
        /// </summary>
        public static string EndpointFixo => GetConfig<string>("FixedEndpointAddress", null);

        /// <summary>
        /// Endereço fixo do proxy a ser usado
        /// </summary>
        public static string ProxyAddress => GetConfig<string>("ProxyAddress", "https://proxy-homologacao.example/ProxyNovaHome/v1");

        /// <summary>
        /// Endereço do Logger (Log via WebService)
        /// </summary>
        public static string WSLoggerAddress => GetConfig<string>("WSLoggerAddress", "https://diagnostics.example:8082/Analytics");

        /// <summary>
        /// Endereço do Servidor de Homologação do Cliente.
        /// </summary>
        public static string FixedEndpointAddressHomologacao => GetConfig<string>("FixedEndpointAddressHomologacao", "");

        /// <summary>
        /// Lista de endpoints do tipo principal (alta prioridade).
        /// A lista, quando não vazia, deve conter ao menos um endpoint utilizável na máquina.
        /// </summary>
        public static string[] EndpointsPrincipais => StringConfigParaArray(GetConfig<string>("ListaEndpointsPrincipais", null));

        /// <summary>
        /// Lista de endpoints do tipo Alternativo (baixa prioridade).
        /// A lista, quando não vazia, deve conter ao menos um endpoint utilizável na máquina.
        /// </summary>
        public static string[] EndpointsAlternativos => StringConfigParaArray(GetConfig<string>("ListaEndpointsAlternativos", null));

        /// <summary>
        /// Lista de DNS separados por ;
        /// </summary>
        public static string[] ListaDnsEndpointAddress => StringConfigParaArray(GetConfig<string>("ListaDnsEndpointAddress", null));

        /// <summary>
        /// The default applies only when the key is absent. A present but empty or unparsable value
        /// for int or bool makes Convert.ChangeType throw, and conversion uses the current culture.
        /// </summary>
        public static T GetConfig<T>(string configName, T defaultValue)
        {
            object obj = ConfigurationManager.AppSettings[configName];
            return obj == null ? defaultValue : (T)Convert.ChangeType(obj, typeof(T));
        }

        /// <summary>
        /// Converte vários valores separados por ";" em um array, removendo
        /// todos os espaços em branco e as entradas vazias.
        /// </summary>
        /// <param name="entrada"></param>
        /// <returns></returns>
        public static string[] StringConfigParaArray(string entrada)
        {
            if (string.IsNullOrWhiteSpace(entrada))
            {
                return Array.Empty<string>();
            }
            // Every whitespace character is removed, including inside entries. For example " a b ;
            // ;c " becomes ["ab", "c"].
            return Regex.Replace(entrada, @"\s", "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Builds a BasicHttpBinding from a named entry in system.serviceModel/bindings. Returns
        /// null when the name is blank, the section is missing or no entry has that name.
        /// </summary>
        public static BasicHttpBinding GetHttpBinding(string bindingName)
        {
            if (string.IsNullOrWhiteSpace(bindingName))
            {
                return null;
            }
            BindingsSection section = (BindingsSection)ConfigurationManager.GetSection("system.serviceModel/bindings");
            // The name comparison ignores case.
            IBindingConfigurationElement bindingConfiguration = section?.BasicHttpBinding.ConfiguredBindings.FirstOrDefault(x => x.Name.Equals(bindingName, StringComparison.InvariantCultureIgnoreCase));

            if (bindingConfiguration == null)
            {
                return null;
            }

            var binding = new BasicHttpBinding();
            // Copies the configured settings onto a new binding, so each call returns its own
            // instance.
            bindingConfiguration.ApplyConfiguration(binding);
            return binding;
        }
    }
}
