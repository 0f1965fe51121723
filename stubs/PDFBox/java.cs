// Stand-in for the parts of IKVM's Java class library (java.io, java.util, java.awt.image, ikvm.io) that PDF.cs uses with PDFBox.
using System.Collections.Generic;
using System.Drawing;

namespace java.io
{
    /// <summary>As in IKVM, a Java Closeable is an IDisposable that closes.</summary>
    public abstract class InputStream : System.IDisposable
    {
        /// <summary>Reads one byte, or -1 at the end.</summary>
        public abstract int read();

        public virtual int read(byte[] b, int off, int len)
        {
            int n = 0;
            for (; n < len; n++)
            {
                int c = read();
                if (c < 0)
                    break;
                b[off + n] = (byte)c;
            }
            return n == 0 && len > 0 ? -1 : n;
        }

        public virtual void close()
        {
        }

        public void Dispose() => close();
    }
}

namespace ikvm.io
{
    /// <summary>A java.io.InputStream reading from a .NET stream.</summary>
    public class InputStreamWrapper : java.io.InputStream
    {
        private readonly System.IO.Stream _stream;

        public InputStreamWrapper(System.IO.Stream stream)
        {
            _stream = stream;
        }

        public override int read() => _stream.ReadByte();

        public override int read(byte[] b, int off, int len)
        {
            int n = _stream.Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }

        public override void close() => _stream.Close();
    }
}

namespace java.util
{
    public interface List
    {
        int size();
        object get(int index);
    }

    public class ArrayList : List
    {
        private readonly List<object> _items;

        public ArrayList(IEnumerable<object> items)
        {
            _items = new List<object>(items);
        }

        public int size() => _items.Count;

        public object get(int index) => _items[index];
    }
}

namespace java.awt.image
{
    public class BufferedImage
    {
        public const int TYPE_INT_RGB = 1;
        public const int TYPE_BYTE_GRAY = 10;
        public const int TYPE_BYTE_BINARY = 12;

        private readonly Bitmap _bitmap;

        public BufferedImage(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        /// <summary>IKVM's bridge to a System.Drawing bitmap (a copy, so the caller may dispose it).</summary>
        public Bitmap getBitmap() => new Bitmap(_bitmap);
    }
}
