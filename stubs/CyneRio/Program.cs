// Stand-in do web service CyneRio: hospeda o contrato MelmeVo.CyneRio.ICyneRio com BasicHttpBinding
// em http://localhost:8733/CyneRio (a porta pode vir como argumento) e serve por HTTP o
// DALDADEXExplorer.exe compilado ao lado dele (o stand-in de stubs/DALDADEXExplorer), até ser encerrado.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using MelmeVo.CyneRio;

namespace CyneRio
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class ServicoCyneRio : ICyneRio
    {
        private readonly string _downloadURL;
        private readonly Version _versaoServidor;

        public ServicoCyneRio(string downloadURL, string arquivo)
        {
            _downloadURL = downloadURL;
            _versaoServidor = AssemblyName.GetAssemblyName(arquivo).Version;
        }

        /// <summary>
        /// Deve atualizar quando a versão do cliente (partes -1 contam como 0) é mais antiga que a servida.
        /// </summary>
        public CompatibilidadeComponente VerificaAtualizacaoDALDADEXExplorer(CompatibilidadeComponente dadosVersaoClient)
        {
            VersaoData atual = dadosVersaoClient.VersaoDataAtual;
            Version versaoCliente = new Version(Math.Max(atual.Major, 0), Math.Max(atual.Minor, 0), Math.Max(atual.Build, 0), Math.Max(atual.Revision, 0));
            VersaoData versaoServidor = new VersaoData()
            {
                Major = _versaoServidor.Major,
                MajorRevision = _versaoServidor.MajorRevision,
                Minor = _versaoServidor.Minor,
                MinorRevision = _versaoServidor.MinorRevision,
                Revision = _versaoServidor.Revision,
                Build = _versaoServidor.Build,
                VersaoDataCompilacao = BRAMENEX.Common.Helper.ToString(_versaoServidor)
            };
            bool deveAtualizar = versaoCliente < _versaoServidor;

            return new CompatibilidadeComponente()
            {
                DeveAtualizar = deveAtualizar,
                DownloadURL = _downloadURL,
                VersaoDataAtual = atual,
                VersaoDataAtualizar = deveAtualizar ? versaoServidor : null,
                VersaoDataServidor = versaoServidor
            };
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int porta = args.Any() ? int.Parse(args[0]) : 8733;
            string arquivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DALDADEXExplorer.exe");
            string enderecoDownload = $"http://localhost:{porta}/Download/";

            ServiceHost host = new ServiceHost(new ServicoCyneRio(enderecoDownload + "DALDADEXExplorer.exe", arquivo));
            // Exact: o Mono escuta só em localhost, e não em todas as interfaces.
            host.AddServiceEndpoint(typeof(ICyneRio), new BasicHttpBinding() { HostNameComparisonMode = HostNameComparisonMode.Exact }, $"http://localhost:{porta}/CyneRio");
            host.Open();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(enderecoDownload);
            listener.Start();
            Console.WriteLine($"CyneRio em http://localhost:{porta}/CyneRio");

            while (true)
            {
                HttpListenerContext contexto = listener.GetContext();
                using (HttpListenerResponse resposta = contexto.Response)
                {
                    if (contexto.Request.Url.AbsolutePath == "/Download/DALDADEXExplorer.exe")
                    {
                        byte[] conteudo = File.ReadAllBytes(arquivo);
                        resposta.ContentLength64 = conteudo.Length;
                        resposta.OutputStream.Write(conteudo, 0, conteudo.Length);
                    }
                    else
                    {
                        resposta.StatusCode = 404;
                    }
                }
            }
        }
    }
}
