/*
 * CryptoStream whose disposal skips the base class's managed cleanup, leaving the wrapped stream
 * open.
 */
using System.IO;
using System.Security.Cryptography;

namespace _elmeVik
{
  internal class NotClosingCryptoStream : CryptoStream
  {
    public NotClosingCryptoStream(Stream stream, ICryptoTransform transform, CryptoStreamMode mode)
      : base(stream, transform, mode)
    {
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(false);
    }
  }
}
