using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BRAMENEX.Common
{
    /// <summary>
    /// Executa chamadas a um web service WCF por um canal aberto só para a chamada.
    /// </summary>
    public static class Service<T>
    {
        /// <summary>
        /// O endereço vazio usa Configuration.EndpointFixo; o binding sem configuração com o nome
        /// informado é um BasicHttpBinding padrão. Exceções da chamada chegam a quem chamou.
        /// </summary>
        public static void Use(Action<T> codeBlock, string endereco, string nomeBinding)
        {
            Binding binding = (Binding)Configuration.GetHttpBinding(nomeBinding) ?? new BasicHttpBinding();
            ChannelFactory<T> fabrica = new ChannelFactory<T>(binding, new EndpointAddress(string.IsNullOrWhiteSpace(endereco) ? Configuration.EndpointFixo : endereco));
            IClientChannel canal = (IClientChannel)fabrica.CreateChannel();

            try
            {
                codeBlock((T)canal);
                canal.Close();
                fabrica.Close();
            }
            catch
            {
                canal.Abort();
                fabrica.Abort();
                throw;
            }
        }
    }
}
