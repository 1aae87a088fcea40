/*
 * Runs the AESMemoria program through Terminale.Esegui to encrypt a string with accented and euro
 * characters, reads the Base64 result off the screen, and feeds it back for decryption or
 * alongside bad input.
 */
using System.Linq;
using Xunit;

namespace Security.Tests
{
    public class AESMemoriaTest
    {
        const string Testo = "Perché più città? àèéìòù €";

        static string Cifra(string cartella)
        {
            string schermo = Terminale.Esegui("AESMemoria", cartella, "1\n" + Testo + "\nparola segreta\n\n0\n");
            const string etichetta = "Messaggio cifrato (Base64): ";
            // Single fails the test if the label appears on no line or on several.
            string riga = schermo.Split('\n').Single(r => r.StartsWith(etichetta));
            // Trim drops the trailing carriage return left by splitting on '\n'.
            return riga.Substring(etichetta.Length).Trim();
        }

        [Fact]
        public void CifraEDecifraUnaStringa()
        {
            string cartella = Terminale.NuovaCartella();
            string base64 = Cifra(cartella);

            string schermo = Terminale.Esegui("AESMemoria", cartella, "2\n" + base64 + "\nparola segreta\n\n0\n");

            Assert.Contains("Messaggio Unicode decifrato: " + Testo + "\r\n", schermo);
        }

        [Fact]
        public void TestoNonBase64EPasswordErrata()
        {
            string cartella = Terminale.NuovaCartella();
            string base64 = Cifra(cartella);

            string schermo = Terminale.Esegui("AESMemoria", cartella,
                "2\nnon è Base64!\nparola segreta\n\n" +
                "2\n" + base64 + "\nparola errata\n\n0\n");

            // One for the non-Base64 text, one for the wrong password.
            Assert.Equal(2, Terminale.Conta(schermo, "Eccezione: "));
            Assert.DoesNotContain("Messaggio Unicode decifrato", schermo);
            Assert.Equal(3, Terminale.Conta(schermo, "Scelta: "));
        }
    }
}
