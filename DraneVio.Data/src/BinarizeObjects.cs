/*
 * Converts objects to and from byte arrays with BinaryFormatter and wraps any failure in a
 * DraneVioException that keeps the original as its inner exception. The one-argument overloads
 * pass the shared GlobalBinder, and Debinarize assigns the binder to the formatter before reading,
 * so type resolution on load goes through it.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace DraneVio.Data
{
	public class BinarizeObjects
	{
        /// <summary>
        /// Shared by the one-argument overloads here and by both GeoPackage.Load overloads, so
        /// replacing it changes how types are resolved for all of them.
        /// </summary>
        public static SerializationBinder GlobalBinder = new SavedTypesBinder();

		public static byte[] Binarize(Object obj)
		{
            return Binarize(obj, GlobalBinder);
		}

		public static byte[] Binarize(Object obj, SerializationBinder binder)
		{
			Stream serialisationStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
			int length;
			byte[] data;
			
			try
			{
				formatter.Serialize(serialisationStream, obj);
                formatter.Binder = binder;
				// The stream starts empty at position 0, so its position after serializing is the
				// byte count written, for example 120 bytes gives position 120.
				length = (int)serialisationStream.Position;
				// Rewinds to the start, because reading from the end position would return
				// nothing.
				serialisationStream.Seek(0, SeekOrigin.Begin);
				
				data = new byte[length];
				serialisationStream.Read(data, 0, length);
			}
			catch (Exception exc)
			{
				throw new DraneVioException("Failed to binarize object", exc);
			}
			finally
			{
				serialisationStream.Close();
			}

			return data;
		}

		public static object Debinarize(byte[] bytes)
		{
			return Debinarize(bytes, GlobalBinder);
		}

        public static object Debinarize(byte[] bytes, SerializationBinder binder)
        {
            // Wraps the whole array read-only. A null array fails here, before the try block, so
            // that failure is not wrapped in DraneVioException.
            Stream serialisationStream = new MemoryStream(bytes, 0, bytes.Length, false);
            BinaryFormatter formatter = new BinaryFormatter();
            object obj;

            try
            {
                formatter.Binder = binder;
                obj = formatter.Deserialize(serialisationStream);
            }
            catch (Exception exc)
            {
                throw new DraneVioException("Failed to debinarize object", exc);
            }
            finally
            {
                serialisationStream.Close();
            }

            return obj;
        }
	}
}
