/*
 * Static DES helpers used by the file channel and the encrypted server channel to turn JSON text
 * into Base64 ciphertext and back. Both directions use the same static byte array as key and IV,
 * so text encrypted here decrypts only with that same array. Null or empty input throws
 * ArgumentNullException in both directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using UnityEngine;

public class SecurityLogic
{
    static byte[] bytes = ASCIIEncoding.ASCII.GetBytes("CHANGEME");

    public static string EncryptDES(string originalString)
    {
        if (String.IsNullOrEmpty(originalString))
        {
            throw new ArgumentNullException("The string which needs to be encrypted can not be null.");
        }

        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);
        StreamWriter writer = new StreamWriter(cryptoStream);
        writer.Write(originalString);
        writer.Flush();
        // FlushFinalBlock writes the padded last block, and without it the Base64 output would be
        // missing its final block.
        cryptoStream.FlushFinalBlock();
        writer.Flush();
        // GetBuffer can be larger than the data written, so only Length bytes are encoded.
        return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }
    public static string DecryptDES(string cryptedString)
    {
        if (String.IsNullOrEmpty(cryptedString))
        {
            throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
        }
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
        StreamReader reader = new StreamReader(cryptoStream);
        return reader.ReadToEnd();
    }

}
