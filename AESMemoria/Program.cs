using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AESMemoria {
    class Program {
        /**************************************************************************
                                    SEZIONE STATICA
        **************************************************************************/
        /// <summary>
        /// La variabile statica SaltPassword contiene l'insieme dei byte necessari
        /// ad inizializzare la funzione crittografica, unitamente alla password,
        /// per ottenere la chiave ed il vettore di inizializzazione da utilizzare
        /// nelle operazioni di AES.
        /// </summary>
        private static readonly byte[] SaltPassword = {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /**************************************************************************
                                    FUNZIONI STATICHE
        **************************************************************************/
        /// <summary>
        /// La funzione statica CifraAES() provvede alla cifratura AES del
        /// testo Unicode fornito in ingresso applicando la funzione
        /// crittografica sui tipi MemoryStream, mentre la password e i dati
        /// crittografici sono ottenuti mediante l'impiego del tipo
        /// Rfc2898DeriveBytes.
        /// </summary>
        private static void CifraAES() {
            System.Console.Clear();

            // Ingresso del testo in lingua Unicode.
            System.Console.Write("Stringa Unicode da cifrare: ");
            string testo = System.Console.ReadLine();

            // Ingresso della password.
            System.Console.Write("Password: ");
            string base64;
            string password = System.Console.ReadLine();

            // Generazione della chiave crittografica con il tipo
            // Rfc2898DeriveBytes. Il metodo GetBytes(int bytes) restituisce la
            // sequenza di byte corrispondente al numero indicato in ingresso.
            // Quindi si ottengono 32 byte di chiave in uscita, ai quali
            // corrisponde 32 * 8 = 256 bit.
            Rfc2898DeriveBytes dati = new Rfc2898DeriveBytes(password, SaltPassword);
            byte[] chiave = dati.GetBytes(32);
            byte[] IV = dati.GetBytes(16);

            // Impostazione della funzione crittografica e creazione
            // dell'oggetto di cifratura.
            AesCryptoServiceProvider cifra = new AesCryptoServiceProvider();
            ICryptoTransform cifratore = cifra.CreateEncryptor(chiave, IV);

            // Scrittura della lunghezza della chiave crittografica, in bit.
            System.Console.WriteLine(
                    "Lunghezza della chiave: {0} bit", chiave.Length * 8);

            // Creazione del MemoryStream in sorgente.
            using (MemoryStream sorgenteMemoria = new MemoryStream(
                    Encoding.UTF8.GetBytes(testo))) {

                // Creazione del MemoryStream in destinazione.
                using (MemoryStream destinazioneMemoria = new MemoryStream()) {

                    using (CryptoStream cifrante = new CryptoStream(
                            destinazioneMemoria, cifratore,
                            CryptoStreamMode.Write)) {

                        // In v4.0 è disponibile il metodo
                        // del framework CopyTo() che copia il contenuto
                        // del MemoryStream sorgente in ingresso al
                        // CryptoStream destinazione della cifratura.
                        sorgenteMemoria.CopyTo(cifrante);
                    }

                    // Per convertire il MemoryStream cifrato nella stringa
                    // Base64 occorre convertire il MemoryStream in array di
                    // byte mediante il metodo ToArray().
                    base64 = Convert.ToBase64String(destinazioneMemoria.ToArray());
                }
            }

            // Scrittura della stringa Base64 contenente il testo cifrato.
            System.Console.WriteLine();
            System.Console.WriteLine(
                    "Messaggio cifrato (Base64): {0}", base64);
            System.Console.WriteLine();
            System.Console.Write("Premere un tasto per continuare...");
            System.Console.ReadKey();
        }

        /// <summary>
        /// La funzione statica DecifraAES() provvede alla decifratura AES della
        /// stringa Base64 fornita in ingresso applicando la funzione
        /// crittografica sui tipi MemoryStream, mentre la password e i dati
        /// crittografici sono ottenuti mediante l'impiego del tipo
        /// Rfc2898DeriveBytes.
        /// </summary>
        private static void DecifraAES() {
            System.Console.Clear();

            // Ingresso del testo in formato Base64 da decifrare.
            System.Console.Write("Stringa Base64 da decifrare: ");
            string testo;
            string base64 = System.Console.ReadLine();

            // Ingresso della password.
            System.Console.Write("Password: ");
            string password = System.Console.ReadLine();

            // Generazione della chiave crittografica con il tipo
            // Rfc2898DeriveBytes. Il metodo GetBytes(int bytes) restituisce la
            // sequenza di byte corrispondente al numero indicato in ingresso.
            // Quindi si ottengono 32 byte di chiave in uscita, ai quali
            // corrisponde 32 * 8 = 256 bit.
            Rfc2898DeriveBytes dati = new Rfc2898DeriveBytes(password, SaltPassword);
            byte[] chiave = dati.GetBytes(32);
            byte[] IV = dati.GetBytes(16);

            // Impostazione della funzione crittografica e creazione
            // dell'oggetto di decifratura.
            AesCryptoServiceProvider cifra = new AesCryptoServiceProvider();
            ICryptoTransform decifratore = cifra.CreateDecryptor(chiave, IV);

            // Scrittura della lunghezza della chiave crittografica, in bit.
            System.Console.WriteLine(
                    "Lunghezza della chiave: {0} bit", chiave.Length * 8);

            // Creazione del MemoryStream in sorgente.
            using (MemoryStream sorgenteMemoria = new MemoryStream(
                    Convert.FromBase64String(base64))) {

                // Creazione del MemoryStream in destinazione.
                using (MemoryStream destinazioneMemoria = new MemoryStream()) {

                    using (CryptoStream decifrante = new CryptoStream(
                            destinazioneMemoria, decifratore,
                            CryptoStreamMode.Write)) {

                        // In v4.0 è disponibile il metodo
                        // del framework CopyTo() che copia il contenuto
                        // del MemoryStream sorgente in ingresso al
                        // CryptoStream destinazione della decifratura.
                        sorgenteMemoria.CopyTo(decifrante);
                    }

                    // Per convertire il MemoryStream decifrato nella stringa
                    // Unicode occorre convertire il MemoryStream in array di
                    // byte mediante il metodo ToArray().
                    testo = Encoding.UTF8.GetString(destinazioneMemoria.ToArray());
                }
            }

            // Scrittura della stringa Unicode contenente il testo decifrato.
            System.Console.WriteLine();
            System.Console.WriteLine(
                    "Messaggio Unicode decifrato: {0}", testo);
            System.Console.WriteLine();
            System.Console.Write("Premere un tasto per continuare...");
            System.Console.ReadKey();
        }

        /// <summary>
        /// Funzione principale del programma. Ottiene la scelta dell'operazione
        /// da compiere ed invoca le funzioni di cifratura o decifratura.
        /// </summary>
        /// <param name="args">La lista degli argomenti passati al programma.</param>
        static void Main(string[] args) {
            int scelta;

            // Ripetizione della procedura finché non viene indicata l'uscita
            // dal programma.
            do {
                System.Console.Clear();

                // Scrittura del messaggio di presentazione.
                System.Console.WriteLine(
                        "Algoritmo di cifratura AES mediante MemoryStream");
                System.Console.WriteLine();

                // Scelta dell'operazione.
                System.Console.WriteLine("1. Cifra");
                System.Console.WriteLine("2. Decifra");
                System.Console.WriteLine("0. Uscita");
                System.Console.WriteLine();
                System.Console.Write("Scelta: ");
                if (!Int32.TryParse(System.Console.ReadLine(), out scelta))
                    scelta = -1;

                try {
                    // Invocazione delle funzioni di cifratura o decifratura AES.
                    switch (scelta) {
                        case 1:
                            CifraAES();
                            break;

                        case 2:
                            DecifraAES();
                            break;
                    }

                } catch (Exception ex) {
                    System.Console.WriteLine();
                    System.Console.WriteLine("Eccezione: {0}", ex.Message);
                    System.Console.WriteLine();
                    System.Console.Write("Premere un tasto per continuare...");
                    System.Console.ReadKey();
                }
            } while (scelta != 0);
        }
    }
}
