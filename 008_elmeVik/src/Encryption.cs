/*
 * Symmetric encryption with RijndaelManaged and PKCS7 padding, keyed from a password and salt
 * through Rfc2898DeriveBytes. Every method takes the key first and then the IV from one
 * derivation, so the same password and salt rebuild the same pair for encrypting and decrypting.
 * Encrypt and Decrypt handle whole strings, EncryptStream and DecryptStream pump one stream into
 * another without closing the destination, the file methods open files and call those stream
 * methods, and the Create methods hand back a CryptoStream for the caller to use and dispose.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace _elmeVik
{
  public static class Encryption
  {
    /// <summary>
    /// A null salt is replaced by a new eight-byte array; any other salt passes through as given.
    /// </summary>
    private static Rfc2898DeriveBytes DerivePassword(string pass, byte[] salt = null)
    {
      Logger.Trace("Encryption.DerivePassword()");
      return new Rfc2898DeriveBytes(pass, salt ?? new byte[8]);
    }

    public static byte[] Encrypt(string data, string pass, byte[] salt)
    {
      Logger.Trace("Encryption.encrypt()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = Encryption.DerivePassword(pass, salt))
        {
          // The key must be taken before the IV: both come from the same derived byte sequence, so
          // swapping the calls gives a different pair. With the default 256-bit key and 128-bit
          // block this takes 32 bytes, then 16.
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor())
          {
            using (MemoryStream memoryStream = new MemoryStream())
            {
              using (CryptoStream cryptoStream = new CryptoStream((Stream) memoryStream, encryptor, CryptoStreamMode.Write))
              {
                // Disposing the writer closes the CryptoStream, which writes the final padded
                // block and closes the MemoryStream; ToArray still works on a closed MemoryStream,
                // so it is called only after this block.
                using (StreamWriter streamWriter = new StreamWriter((Stream) cryptoStream))
                  streamWriter.Write(data);
              }
              return memoryStream.ToArray();
            }
          }
        }
      }
    }

    public static string Decrypt(byte[] data, string pass, byte[] salt)
    {
      Logger.Trace("Encryption.Decrypt()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = Encryption.DerivePassword(pass, salt))
        {
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor())
          {
            using (MemoryStream memoryStream = new MemoryStream(data))
            {
              using (CryptoStream cryptoStream = new CryptoStream((Stream) memoryStream, decryptor, CryptoStreamMode.Read))
              {
                // Needs the password and salt used by Encrypt; a mismatch normally fails with
                // CryptographicException when the padding is checked.
                using (StreamReader streamReader = new StreamReader((Stream) cryptoStream))
                  return streamReader.ReadToEnd();
              }
            }
          }
        }
      }
    }

    public static bool EncryptStream(Stream sourceStream, Stream encryptedStream, string password, byte[] salt)
    {
      Logger.Trace("Encryption.EncryptStream()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = Encryption.DerivePassword(password, salt))
        {
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor())
          {
            // The wrapper leaves encryptedStream open for the caller, so the final block has to be
            // flushed explicitly below.
            using (NotClosingCryptoStream closingCryptoStream = new NotClosingCryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
            {
              byte[] buffer = new byte[4096];
              int count;
              // Reads the source from its current position in 4096-byte chunks until Read returns
              // zero.
              while ((count = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                closingCryptoStream.Write(buffer, 0, count);
              // Without this call the last partial block and its padding would never be written,
              // because the wrapper's Dispose does not flush.
              closingCryptoStream.FlushFinalBlock();
            }
          }
        }
      }
      return true;
    }

    public static bool DecryptStream(Stream sourceStream, Stream decryptedStream, string password, byte[] salt)
    {
      Logger.Trace("Encryption.DecryptStream()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = Encryption.DerivePassword(password, salt))
        {
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor())
          {
            // Decryption also uses Write mode: ciphertext goes in and plaintext comes out into
            // decryptedStream, which stays open.
            using (NotClosingCryptoStream closingCryptoStream = new NotClosingCryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write))
            {
              byte[] buffer = new byte[4096];
              int count;
              while ((count = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                closingCryptoStream.Write(buffer, 0, count);
              // Checks and strips the padding of the last block; a wrong password or salt usually
              // makes this throw.
              closingCryptoStream.FlushFinalBlock();
            }
          }
        }
      }
      return true;
    }

    public static bool EncryptFile(string pass, byte[] salt, string path, string output, bool overrideFile = true)
    {
      Logger.Trace("Encryption.EncryptFile()");
      // An existing output file is refused only when overrideFile is false; otherwise
      // FileMode.Create below truncates it.
      if (File.Exists(output) && !overrideFile)
        throw new ArgumentException("Given output path already exists, if override was indented use parameter overrideFile = true");
      if (!File.Exists(path))
        throw new ArgumentException("Given file path does not exist");
      // The result is always true; failures arrive as exceptions from the file or crypto calls.
      using (FileStream sourceStream = new FileStream(path, FileMode.Open))
      {
        using (FileStream encryptedStream = new FileStream(output, FileMode.Create))
          Encryption.EncryptStream((Stream) sourceStream, (Stream) encryptedStream, pass, salt);
      }
      return true;
    }

    public static bool DecryptFile(string pass, byte[] salt, string path, string output, bool overrideFile = true)
    {
      Logger.Trace("Encryption.DecryptFIle()");
      if (File.Exists(output) && !overrideFile)
        throw new ArgumentException("Given output path already exists, if override was indented use parameter overrideFile = true");
      if (!File.Exists(path))
        throw new ArgumentException("Given file path does not exist");
      using (FileStream sourceStream = new FileStream(path, FileMode.Open))
      {
        using (FileStream decryptedStream = new FileStream(output, FileMode.Create))
          Encryption.DecryptStream((Stream) sourceStream, (Stream) decryptedStream, pass, salt);
      }
      return true;
    }

    public static CryptoStream CreateEncryptStream(Stream str, string password, byte[] salt)
    {
      Logger.Trace("Encryption.createEncryptStream()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        // The salt goes straight to Rfc2898DeriveBytes here, without the null substitution of
        // DerivePassword.
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt))
        {
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          ICryptoTransform transform = rijndaelManaged.CreateEncryptor();
          // The caller owns the returned stream; disposing it writes the final block and closes
          // str.
          return new CryptoStream(str, transform, CryptoStreamMode.Write);
        }
      }
    }

    public static CryptoStream CreateDecryptStream(Stream str, string password, byte[] salt)
    {
      Logger.Trace("Encryption.CreateDecryptStream()");
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
      {
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt))
        {
          rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
          rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
          ICryptoTransform transform = rijndaelManaged.CreateDecryptor();
          // Read mode: the caller reads plaintext from the returned stream while it pulls
          // ciphertext from str.
          return new CryptoStream(str, transform, CryptoStreamMode.Read);
        }
      }
    }
  }
}
