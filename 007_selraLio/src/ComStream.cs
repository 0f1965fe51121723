/*
 * A MemoryStream that also implements the COM IStream interface, so bytes can be handed to COM
 * code or copied out of a COM stream. The IStream Read, Write and Seek map to the MemoryStream
 * versions and report counts through optional out pointers. The other IStream members do nothing
 * or return empty results.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace _selraLio
{
    public class ComStream : MemoryStream, System.Runtime.InteropServices.ComTypes.IStream
    {
        public ComStream() { }

        public ComStream(byte[] bytes) : base(bytes) { }

        /// <summary>
        /// Copies the COM stream in 4096-byte chunks until a read reports zero bytes, then rewinds
        /// so the copy reads from the start.
        /// </summary>
        public ComStream(System.Runtime.InteropServices.ComTypes.IStream stream)
        {
            // Unmanaged slot the COM Read fills with the byte count; only its low 32 bits are read
            // below.
            var pcbRead = Marshal.AllocHGlobal(sizeof(long));

            ulong read = 0;
            var buf = new byte[4096];
            while (true)
            {
                stream.Read(buf, 4096, pcbRead);

                // Reason that I use this intermediary step is because I do not know how to convert PCBRead to long
                read = (uint)Marshal.ReadInt32(pcbRead);
                if (read != 0)
                    base.Write(buf, 0, (int)read);
                else break;
            }

            Seek(0, SeekOrigin.Begin);
        }

        public void Clone(out System.Runtime.InteropServices.ComTypes.IStream ppstm)
        {
            ppstm = null;
        }

        /// <summary>
        /// The byte count is written as a 32-bit value, and only when pcbRead is not null.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // The three-argument call resolves to MemoryStream.Read, not to this method, so there
            // is no recursion.
            var readLength = this.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, readLength);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            // Resolves to MemoryStream.Write; the full cb is reported as written.
            this.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM origin values 0, 1 and 2 match SeekOrigin Begin, Current and End, so a plain
            // cast works.
            var newPosition = this.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, newPosition);
        }

        public void SetSize(long libNewSize) { }

        public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {

        }

        public void Commit(int grfCommitFlags) { }

        public void LockRegion(long libOffset, long cb, int dwLockType) { }

        public void Revert() { }

        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
        }
    }
}
