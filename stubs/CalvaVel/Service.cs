// Stand-in for the CalvaVel cloud service, for running DorviRix on this machine. It serves the
// client's own contract (IService) at the address in src/App.config, splits the realizations
// into tasks and writes a result file naming them, but runs no codein or codeout anywhere. The
// result files are served over HTTP on a second port, since ServiceHost holds the first alone.
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;

namespace DorviRix.CalvaVel
{
    class Service : IService
    {
        const string EnderecoServico = "http://localhost:8733/CalvaVel/Service";
        const string EnderecoArquivos = "http://localhost:8734/";

        static readonly string DiretorioResultados = Path.Combine(Path.GetTempPath(), "CalvaVel");

        // The result file of a key, or of the name in a request's path; GetFileName keeps it in the folder.
        static string Arquivo(string nome)
        {
            return Path.Combine(DiretorioResultados, Path.GetFileName(nome));
        }

        public string Run(double n, string codein, string codeout, double npt)
        {
            if (string.IsNullOrWhiteSpace(codein)) return "Error: codein está vazio.";
            if (string.IsNullOrWhiteSpace(codeout)) return "Error: codeout está vazio.";
            if (n < 1) return "Error: o número de realizações deve ser ao menos 1.";
            if (npt < 1) return "Error: o número de realizações por tarefa deve ser ao menos 1.";

            StringBuilder resultado = new StringBuilder();
            int tarefa = 0;
            for (double feitas = 0; feitas < n; feitas += npt)
                resultado.AppendLine("Tarefa " + (++tarefa) + ": " + Math.Min(npt, n - feitas) + " realizações");
            resultado.AppendLine("------------------------- codein -------------------------");
            resultado.AppendLine(codein);
            resultado.AppendLine("------------------------ codeout -------------------------");
            resultado.AppendLine(codeout);

            string key = Guid.NewGuid().ToString();
            File.WriteAllText(Arquivo(key + ".txt"), resultado.ToString());
            return key;
        }

        public string Check(string key)
        {
            return File.Exists(Arquivo(key + ".txt")) ? "finished" : "Error: key desconhecida.";
        }

        public string Result(string key)
        {
            return EnderecoArquivos + key + ".txt";
        }

        static void Main(string[] args)
        {
            Directory.CreateDirectory(DiretorioResultados);

            HttpListener http = new HttpListener();
            http.Prefixes.Add(EnderecoArquivos);
            http.Start();

            ServiceHost host = new ServiceHost(typeof(Service), new Uri(EnderecoServico));
            host.AddServiceEndpoint(typeof(IService), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("Serviço CalvaVel (stand-in) ouvindo em " + EnderecoServico);

            while (true)
            {
                HttpListenerContext contexto = http.GetContext();
                string arquivo = Arquivo(contexto.Request.Url.AbsolutePath);
                if (File.Exists(arquivo))
                {
                    byte[] conteudo = File.ReadAllBytes(arquivo);
                    contexto.Response.OutputStream.Write(conteudo, 0, conteudo.Length);
                }
                else contexto.Response.StatusCode = 404;
                contexto.Response.Close();
            }
        }
    }
}
