/*
 * Holds raw bytes for a content object and can fill them with everything a stream yields. It also
 * provides two small checks on ThreadStates values. DataBuffer keeps one byte array: Read replaces
 * it, ClearData and Dispose drop it, and HasData reports whether an array is held.
 */
using System;
using System.IO;

namespace DraneVio.Content
{
    /// <summary>
    /// Helpers over ThreadStates. A state counts as working until it is READY or FAILED.
    /// </summary>
    public class TestState
    {
        public static bool IsWorking(ThreadStates state)
        {
            return (state != ThreadStates.READY) && (state != ThreadStates.FAILED);
        }
        public static bool IsError(ThreadStates state)
        {
            return state == ThreadStates.FAILED;
        }
    }


    [Serializable]
    public class DataBuffer : DataObject, IDisposable
    {
        protected byte[] buffer;

        public DataBuffer()
        {
            buffer = null;
        }

        public virtual byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        public override bool HasData()
        {
            return buffer != null;
        }

        public override void ClearData()
        {
            buffer = null;
        }

        public void Read(Stream stream, int initialBufferLength)
        {
            buffer = ReadBytesFromStream(stream, initialBufferLength);
        }

        private static byte[] ReadBytesFromStream(Stream stream, int initialBufferLength)
        {
            // A length below 1 falls back to 32768-byte chunks, so a caller may pass 0 to get the
            // default chunk size.
            if (initialBufferLength < 1) initialBufferLength = 32 * 1024;

            int length = 0;
            var buffers = new System.Collections.Generic.List<byte[]>();

            byte[] buffer;
            var reader = new BinaryReader(stream);
            do
            {
                // BinaryReader.ReadBytes returns fewer bytes than asked only at the end of the
                // stream, so a short chunk ends the loop. A stream of exactly 65536 bytes read in
                // 32768-byte chunks therefore takes a third, empty read before stopping.
                buffer = reader.ReadBytes(initialBufferLength);

                length += buffer.Length;

                buffers.Add(buffer);
            } while (buffer.Length >= initialBufferLength);

            // The chunks are joined end to end into one array whose size is the sum of their
            // lengths.
            var result = new byte[length];

            int offset = 0;
            foreach (byte[] resultBuffer in buffers)
            {
                System.Array.Copy(resultBuffer, 0, result, offset, resultBuffer.Length);
                offset += resultBuffer.Length;
            }

            return result;
        }


        public void Dispose()
        {
            ClearData();
        }
    }
}
