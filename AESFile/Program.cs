/*
 * A console menu that encrypts or decrypts whole files with AES. Both operations derive the key
 * and IV from a typed password and a fixed salt, so a file encrypted here can only be decrypted
 * with the same password. Data streams from the input file through a CryptoStream into the output
 * file. Main loops until the user enters 0, and any exception from either operation is reported
 * without ending the loop.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace AESFile
{
    class Program
    {
        // Salt della password, sempre di 8 byte
        static readonly byte[] SaltPassword = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        static void CifraAES()
        {
            Console.Clear();

            string nomeFileInput;
            do
            {
                Console.Write("Nome del file da cifrare: ");
                nomeFileInput = Console.ReadLine().Trim();
            }
            while (nomeFileInput.Length == 0);

            string nomeFileOutput;
            do
            {
                Console.Write("Nome del file di output: ");
                nomeFileOutput = Console.ReadLine().Trim();
            }
            while (nomeFileOutput.Length == 0);

            Console.Write("Password: ");
            string password = Console.ReadLine();

            Rfc2898DeriveBytes derivaBytes = new Rfc2898DeriveBytes(password, SaltPassword);
            // Successive GetBytes calls continue the same derived stream. The key is the first 32
            // bytes and the IV the next 16, so this call order must match DecifraAES.
            byte[] chiaveBytes = derivaBytes.GetBytes(32);
            byte[] ivBytes = derivaBytes.GetBytes(16);

            AesCryptoServiceProvider csp = new AesCryptoServiceProvider();

            ICryptoTransform cifratura = csp.CreateEncryptor(chiaveBytes, ivBytes);
            
            Console.WriteLine("Lunghezza della chiave: {0} bit", chiaveBytes.Length * 8);

            // FileMode.Open throws if the input file does not exist; Main catches that exception
            // and reports it.
            using (var inFile = new FileStream(nomeFileInput, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                using (var outFile = new FileStream(nomeFileOutput, FileMode.Create))
                {
                    // Disposing the CryptoStream writes the final padded block. With the default
                    // PKCS7 padding the output is rounded up to the next 16-byte multiple, so 20
                    // bytes become 32, and an exact 32 bytes become 48.
                    using (var cs = new CryptoStream(outFile, cifratura, CryptoStreamMode.Write))
                    {
                        inFile.CopyTo(cs);
                    }
                }
            }

            Console.WriteLine();
            Console.WriteLine("Documento cifrato e memorizzato in {0}", nomeFileOutput);
            Console.WriteLine();
            Console.Write("Premere un tasto per continuare...");
            Console.ReadKey();
        }

        static void DecifraAES()
        {
            Console.Clear();

            string nomeFileInput;
            do
            {
                Console.Write("Nome del file da decifrare: ");
                nomeFileInput = Console.ReadLine().Trim();
            }
            while (nomeFileInput.Length == 0);

            string nomeFileOutput;
            do
            {
                Console.Write("Nome del file di output: ");
                nomeFileOutput = Console.ReadLine().Trim();
            }
            while (nomeFileOutput.Length == 0);

            Console.Write("Password: ");
            string password = Console.ReadLine();

            Rfc2898DeriveBytes derivaBytes = new Rfc2898DeriveBytes(password, SaltPassword);
            byte[] chiaveBytes = derivaBytes.GetBytes(32); // 32 * 8 = AES 256
            // Requesting 32 and then 16 bytes, in the same order as CifraAES, reproduces the same
            // IV for the same password.
            byte[] ivBytes = derivaBytes.GetBytes(16);

            AesCryptoServiceProvider csp = new AesCryptoServiceProvider();

            ICryptoTransform decifratura = csp.CreateDecryptor(chiaveBytes, ivBytes);
            
            Console.WriteLine("Lunghezza della chiave: {0} bit", chiaveBytes.Length * 8);

            using (var inFile = new FileStream(nomeFileInput, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                using (var outFile = new FileStream(nomeFileOutput, FileMode.Create))
                {
                    // With a wrong password, the padding check on the last block usually fails
                    // when the stream is disposed, and a CryptographicException is thrown. By then
                    // the output file has already been created and partly written.
                    using (var cs = new CryptoStream(outFile, decifratura, CryptoStreamMode.Write))
                    {
                        inFile.CopyTo(cs);
                    }
                }
            }

            Console.WriteLine();
            Console.WriteLine("Documento decifrato e memorizzato in {0}", nomeFileOutput);
            Console.WriteLine();
            Console.Write("Premere un tasto per continuare...");
            Console.ReadKey();
        }

        static void Main(string[] args)
        {
            int scelta;

            do
            {
                Console.Clear();
                Console.WriteLine("Algoritmo di cifratura AES mediante FileStream");
                Console.WriteLine();
                Console.WriteLine("1. Cifra file");
                Console.WriteLine("2. Decifra file");
                Console.WriteLine("0. Uscita");
                Console.WriteLine();
                Console.Write("Scelta: ");

                // Non-numeric input becomes -1, which matches no case, so the menu is simply shown
                // again. Only 0 ends the loop.
                if (!int.TryParse(Console.ReadLine(), out scelta)) scelta = -1;

                try
                {
                    switch (scelta)
                    {
                        case 1: CifraAES(); break;
                        case 2: DecifraAES(); break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from either operation, such as a missing file or bad padding,
                    // lands here. The message is shown and the menu loop resumes.
                    Console.WriteLine();
                    Console.WriteLine(String.Format("Eccezione: {0}", e.Message));
                    Console.WriteLine();
                    Console.Write("Premere un tasto per continuare...");
                    Console.ReadKey();
                }

            } while (scelta != 0);
        }
    }
}
