/*
 * Console client that connects to a remote service, asks the user for a total realization count
 * and a per-task maximum, reads two code texts from codein.txt and codeout.txt, and submits them
 * through Run. Run's reply is either an error text or a key. The key is polled with Check every 30
 * seconds until it reports "finished", then passed to Result, whose returned string is downloaded
 * as a file. The one client created in the first loop serves all three calls, which must go in the
 * order Run, Check, Result.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;

namespace DorviRix
{
    class Program
    {
        static void Main(string[] args)
        {
            string DiretorioExecucao = "";

            CalvaVel.ServiceClient C = null;
            // Any exception from creating the client is caught and retried after 30000 ms (0.5 ×
            // 60 × 1000), and the loop ends only once construction succeeds.
            while (true)
            {
                try
                {
                    C = new CalvaVel.ServiceClient();
                    Console.Clear();
                    Console.WriteLine("Essa aplicação cliente se conectou ao serviço disponível no endereço: ");
                    Console.WriteLine(C.Endpoint.Address);
                    Console.WriteLine("");
                    break;
                }
                catch
                {
                    Console.Clear();
                    Console.WriteLine("O serviço está indisponível. Nova tentativa de conecção em 30 segundos.");
                    System.Threading.Thread.Sleep((int)(0.5 * 60 * 1000));
                }
            }

            double NRealizacoes = 0;
            while (true)
            {
                // Input is accepted only if it parses, is not negative and has no fractional part;
                // for 2.5, Truncate gives 2 < 2.5, so it is rejected. A failed parse keeps the
                // earlier value but clears the flag, so the prompt repeats.
                bool entradaValida = true;
                System.Console.Write("Digite o número de realizações desejado: ");
                String entrada = System.Console.ReadLine();
                try
                {
                    NRealizacoes = double.Parse(entrada);
                }
                catch
                {
                    entradaValida = false;
                }
                if (NRealizacoes < 0) entradaValida = false;
                if (Math.Truncate(NRealizacoes) < NRealizacoes) entradaValida = false;
                if (entradaValida) break;
                System.Console.WriteLine("O valor informato não é um número válido!");
            }

            System.Console.WriteLine("");

            double NPorTarefa = 0;
            while (true)
            {
                bool entradaValida = true;
                System.Console.Write("Digite o número de realizações máximo por tarefa (máximo de 2h por tarefa): ");
                String entrada = System.Console.ReadLine();
                try
                {
                    NPorTarefa = double.Parse(entrada);
                }
                catch
                {
                    entradaValida = false;
                }
                if (NPorTarefa < 0) entradaValida = false;
                if (Math.Truncate(NPorTarefa) < NPorTarefa) entradaValida = false;
                // The per-task maximum cannot exceed the total, so with 100 realizations an entry
                // of 150 is rejected; 0 passes every check.
                if (NPorTarefa > NRealizacoes) entradaValida = false;
                if (entradaValida) break;
                System.Console.WriteLine("O valor informato não é um número válido!");
            }

            System.Console.WriteLine("");

            //ler o código de entrada
            FileStream STRcodein = new FileStream(Path.Combine(DiretorioExecucao, "codein.txt"), FileMode.OpenOrCreate);
            // OpenOrCreate means a missing codein.txt is created and read as an empty string
            // instead of throwing.
            StreamReader Streadercodein = new StreamReader(STRcodein);
            string codein = Streadercodein.ReadToEnd();
            Streadercodein.Close();
            STRcodein.Close();

            //ler o código de saída
            FileStream STRcodeout = new FileStream(Path.Combine(DiretorioExecucao, "codeout.txt"), FileMode.OpenOrCreate);
            // As with codein.txt, a missing codeout.txt is created and yields an empty string.
            StreamReader Streadercodeout = new StreamReader(STRcodeout);
            string codeout = Streadercodeout.ReadToEnd();
            Streadercodeout.Close();
            STRcodeout.Close();

            System.Console.WriteLine("=================== DADOS DA SIMULAÇÃO ===================");
            System.Console.WriteLine("------------------------- codein -------------------------");
            System.Console.WriteLine(codein);
            System.Console.WriteLine("");
            System.Console.WriteLine("------------------------ codeout -------------------------");
            System.Console.WriteLine(codeout);
            System.Console.WriteLine("");
            System.Console.WriteLine("--------------------------- n ----------------------------");
            System.Console.WriteLine(NRealizacoes.ToString()+ " realizadoções");
            System.Console.WriteLine("");
            System.Console.WriteLine("==========================================================");

            System.Console.WriteLine("A simulação está sendo enviada para nuvem...");
            // Both texts and both counts go out in one call. A reply starting with "Error" marks
            // the simulation as rejected, and anything else is treated as the job key for Check
            // and Result.
            string result = C.Run(NRealizacoes, codein, codeout, NPorTarefa);
            if(result.Substring(0,5)=="Error")
            {
                System.Console.WriteLine("A simulação enviada não passou nos testes!");
                System.Console.WriteLine(result);
            }
            else
            {
                System.Console.WriteLine("Simulação enviada com sucesso!");
                System.Console.WriteLine("Key (identificador único): "+result);

                System.Console.WriteLine("");
                System.Console.WriteLine("Atualizações de status a cada 30 segundos. Aguarde...");

                // There is no attempt limit: the loop exits only on an exact "finished" reply and
                // prints every other status with a timestamp.
                while (true)
                {
                    string resultado_check = C.Check(result);
                    System.Console.WriteLine(System.DateTime.Now.ToLongTimeString() + " - "+resultado_check);

                    if (resultado_check == "finished") break;

                    System.Threading.Thread.Sleep((int)(0.5*60*1000));
                }

                System.Console.WriteLine("");
                System.Console.WriteLine("Downloading...");
                // The reply from Result is used directly as the download address for WebClient.
                string file = C.Result(result);
                WebClient wc = new WebClient();
                // The name is the current time as a count of 100-nanosecond ticks since 1601 UTC,
                // so successive runs normally write new files instead of overwriting earlier
                // results.
                string ArquivoSalvo = System.DateTime.Now.ToFileTimeUtc().ToString()+".txt";
                wc.DownloadFile(file, System.IO.Path.Combine(DiretorioExecucao, ArquivoSalvo));
                System.Console.WriteLine("Resultado salvo em "+ArquivoSalvo+"!");
            }

            System.Console.WriteLine("");
            System.Console.Write("Clique para fechar essa aplicação.");
            // Waits for a key so the console stays open with the outcome visible.
            System.Console.ReadKey();

        }
    }
}
