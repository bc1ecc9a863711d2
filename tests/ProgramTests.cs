/*
 * Starts the local CalvaVel service once for the test class, then runs DorviRix.exe under mono in
 * a fresh temporary folder holding codein.txt and codeout.txt, feeding its answers through
 * standard input. Each test checks the printed text and which files the program left in that
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace DorviRix.Tests
{
    // Starts the stand-in service once for the class, since its ports are fixed.
    public class ServicoFixture : IDisposable
    {
        public readonly Process Servico;

        public ServicoFixture()
        {
            Servico = ProgramTests.Mono("CalvaVel.exe", AppDomain.CurrentDomain.BaseDirectory);
            Servico.StandardInput.Close();
            var linha = Servico.StandardOutput.ReadLineAsync();
            // The service prints one line only after both listeners are open, so waiting for it
            // keeps tests from connecting too early; a null line means the process ended first.
            if (!linha.Wait(60000) || linha.Result == null)
                throw new Exception("O stand-in do serviço não começou a ouvir.");
        }

        public void Dispose()
        {
            // The service serves requests in an endless loop and never exits by itself.
            Servico.Kill();
        }
    }

    public class ProgramTests : IClassFixture<ServicoFixture>
    {
        public static Process Mono(string exe, string diretorio)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\"")
            {
                WorkingDirectory = diretorio,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // Makes mono write the accented Portuguese text as UTF-8, matching
            // StandardOutputEncoding, so string comparisons hold.
            info.EnvironmentVariables["LANG"] = "C.UTF-8";
            return Process.Start(info);
        }

        // Runs the program in a new folder holding codein.txt and codeout.txt, answering its
        // questions from the given lines; returns what it printed and the folder.
        static string Executa(string codein, string respostas, out string diretorio)
        {
            diretorio = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(diretorio);
            File.WriteAllText(Path.Combine(diretorio, "codein.txt"), codein);
            File.WriteAllText(Path.Combine(diretorio, "codeout.txt"), "print(x)");

            Process programa = Mono("DorviRix.exe", diretorio);
            programa.StandardInput.Write(respostas);
            programa.StandardInput.Close();
            // Reading starts before WaitForExit so a full output pipe cannot block the child while
            // the test waits on it.
            var saida = programa.StandardOutput.ReadToEndAsync();
            if (!programa.WaitForExit(60000))
            {
                programa.Kill();
                throw new Exception("DorviRix.exe não terminou em 60 s.");
            }
            return saida.Result;
        }

        static string[] Salvos(string diretorio)
        {
            // Any file besides the two inputs is one the program saved.
            return Directory.GetFiles(diretorio).Select(Path.GetFileName)
                .Where(f => f != "codein.txt" && f != "codeout.txt").ToArray();
        }

        [Fact]
        public void RefusesInvalidCountsThenSendsAndSavesTheResult()
        {
            string diretorio;
            string saida = Executa("x = rand()", "abc\n-5\n2.5\n7\n9\n3\n", out diretorio);

            Assert.Equal(4, saida.Split(new[] { "O valor informato não é um número válido!" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("Simulação enviada com sucesso!", saida);
            string salvo = Assert.Single(Salvos(diretorio));
            Assert.Contains("Resultado salvo em " + salvo + "!", saida);
            string resultado = File.ReadAllText(Path.Combine(diretorio, salvo));
            // These answers must end at 7 realizations in tasks of 3: the service loop runs at 0,
            // 3 and 6 done, giving min(3,7)=3, min(3,4)=3 and min(3,1)=1.
            Assert.Contains(string.Join(Environment.NewLine, "Tarefa 1: 3 realizações", "Tarefa 2: 3 realizações", "Tarefa 3: 1 realizações"), resultado);
            Assert.DoesNotContain("Tarefa 4", resultado);
            Assert.Contains("x = rand()", resultado);
        }

        [Fact]
        public void ServiceErrorIsPrintedAndNothingIsSaved()
        {
            string diretorio;
            // Empty codein makes the service's Run return its error text rather than a key.
            string saida = Executa("", "5\n2\n", out diretorio);

            Assert.Contains("A simulação enviada não passou nos testes!", saida);
            Assert.Contains("Error: codein está vazio.", saida);
            Assert.Empty(Salvos(diretorio));
        }
    }
}
