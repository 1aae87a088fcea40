using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Security.Tests
{
    // Avvia un programma compilato in un terminale (script di util-linux),
    // come lo avvierebbe un utente: Console.ReadKey richiede un terminale.
    static class Terminale
    {
        public static string NuovaCartella()
        {
            string cartella = Path.Combine(Path.GetTempPath(), "security-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            return cartella;
        }

        // Digita le righe di ingresso nel programma e restituisce quanto scritto
        // sullo schermo; il programma deve uscire da solo (scelta 0) con codice 0.
        public static string Esegui(string programma, string cartella, string ingresso)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, programma + ".dll");
            var info = new ProcessStartInfo("script")
            {
                WorkingDirectory = cartella,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add("-qec");
            info.ArgumentList.Add("dotnet '" + dll + "'");
            info.ArgumentList.Add("/dev/null");

            using (var processo = Process.Start(info))
            {
                var schermo = processo.StandardOutput.ReadToEndAsync();
                processo.StandardInput.Write(ingresso);
                processo.StandardInput.Close();
                if (!processo.WaitForExit(60000))
                {
                    processo.Kill(true);
                    Assert.Fail(programma + " non è uscito:\n" + schermo.Result);
                }
                Assert.True(processo.ExitCode == 0, programma + " è uscito con codice " + processo.ExitCode + ":\n" + schermo.Result);
                return schermo.Result;
            }
        }

        public static int Conta(string testo, string cercato)
        {
            return testo.Split(cercato).Length - 1;
        }
    }
}
