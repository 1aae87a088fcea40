/*
 * Drives the AESFile program through Terminale.Esegui in a fresh temporary folder, typing scripted
 * menu answers and then checking the screen output and the files left on disk. Each operation is
 * typed as choice, source, destination, password and an empty line, and the closing 0 makes the
 * program exit as Esegui requires.
 */
using System.IO;
using Xunit;

namespace Security.Tests
{
    public class AESFileTest
    {
        const string Originale = "Prima riga: città, perché, più.\nSeconda riga: àèéìòù ÀÈÌ €\nTerza riga.\n";

        [Fact]
        public void CifraEDecifraUnFile()
        {
            string cartella = Terminale.NuovaCartella();
            File.WriteAllText(Path.Combine(cartella, "chiaro.txt"), Originale);

            string schermo = Terminale.Esegui("AESFile", cartella,
                "1\nchiaro.txt\ncifrato.bin\nparola segreta\n\n" +
                "2\ncifrato.bin\ndecifrato.txt\nparola segreta\n\n0\n");

            Assert.Contains("Documento decifrato e memorizzato in decifrato.txt", schermo);
            byte[] chiaro = File.ReadAllBytes(Path.Combine(cartella, "chiaro.txt"));
            byte[] cifrato = File.ReadAllBytes(Path.Combine(cartella, "cifrato.bin"));
            Assert.Equal(chiaro, File.ReadAllBytes(Path.Combine(cartella, "decifrato.txt")));
            Assert.NotEqual(chiaro, cifrato);
            // AES works on 16-byte blocks; the assertion expects the padded output to be whole
            // blocks and longer than the plaintext.
            Assert.True(cifrato.Length > chiaro.Length && cifrato.Length % 16 == 0);
        }

        [Fact]
        public void NomeVuotoPasswordErrataFileMancanteEStessoFile()
        {
            string cartella = Terminale.NuovaCartella();
            File.WriteAllText(Path.Combine(cartella, "chiaro.txt"), Originale);

            string schermo = Terminale.Esegui("AESFile", cartella,
                "1\n\nchiaro.txt\ncifrato.bin\nparola segreta\n\n" +
                "2\ncifrato.bin\ndecifrato.txt\nparola errata\n\n" +
                "1\nmancante.txt\naltro.bin\nparola segreta\n\n" +
                "1\nchiaro.txt\nchiaro.txt\nparola segreta\n\n0\n");

            // Three encrypt choices plus one repeated prompt after the empty name give 4.
            Assert.Equal(4, Terminale.Conta(schermo, "Nome del file da cifrare: "));
            Assert.Equal(3, Terminale.Conta(schermo, "Eccezione: "));
            Assert.DoesNotContain("Documento decifrato", schermo);
            // Four operations plus the closing 0.
            Assert.Equal(5, Terminale.Conta(schermo, "Scelta: "));
            // The same-file attempt must leave the source untouched.
            Assert.Equal(Originale, File.ReadAllText(Path.Combine(cartella, "chiaro.txt")));
        }
    }
}
