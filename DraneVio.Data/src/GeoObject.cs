/*
 * GeoObject holds either a handler or a data object, together with a renderer and descriptive
 * fields. Its Data and BBox properties read through to whichever content is set. For
 * serialization, the handler and data are turned into bytes by BinarizeObjects and optionally
 * gzipped, and the private constructor reverses those steps using the same keys. GeoObjectList
 * collects these objects, merges their bounding boxes and compares two lists element by element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using DraneVio.Content;
using DraneVio.Drawing;

namespace DraneVio.Data
{
	[Serializable]
	public class GeoObject:IScorableContent, ICloneable, IComparable, ISerializable
	{
		/// <summary>
		/// Through SetContent only one of handler and data is non-null at a time; Data falls back
		/// to the handler's own data when this field is null.
		/// </summary>
		private IHandler handler;
		private IData data;
		private IRenderer renderer;
		private string title = "";
		private string comments = "";
		private bool visible = true;
		private string id;
		/// <summary>
		/// Decides whether GetObjectData gzips the content bytes; it is stored alongside them so
		/// the reader knows whether to decompress.
		/// </summary>
		private bool compressFile = true;
		private object tag;
		private DateTime time = DateTime.Now;
		private ScorableContent scoring;

		public GeoObject()
		{

		}

		public GeoObject(IHandler handler)
		{
			SetContent(handler);
		}

		public GeoObject(IData data)
		{
			SetContent(data);
		}

		/// <summary>
		/// Reads the keys written by GetObjectData. CompressFile is read first because it decides
		/// whether each byte array is gunzipped before Debinarize. A null array means that content
		/// was absent. If the Id entry is missing, the exception is swallowed, id stays null and
		/// the Id getter creates a new GUID on first read.
		/// </summary>
		private GeoObject(SerializationInfo info, StreamingContext ctxt)
		{
			compressFile = info.GetBoolean("CompressFile");
			byte[] handlerData = (byte[])info.GetValue("Handler", typeof(byte[]));
			byte[] dataData = (byte[])info.GetValue("Data", typeof(byte[]));
			
			if (handlerData != null)
			{
				if (compressFile)
                    handlerData = DeCompress(handlerData);
                handler = (IHandler)BinarizeObjects.Debinarize(handlerData);
			}

			if (dataData != null)
			{
                if (compressFile)
                    dataData = DeCompress(dataData);
                data = (IData)BinarizeObjects.Debinarize(dataData);
			}

			renderer = (IRenderer)info.GetValue("Renderer", typeof(IRenderer));

			title = info.GetString("Title");
			comments = info.GetString("Comments");
			visible = info.GetBoolean("Visible");
			time = info.GetDateTime("Time");
			tag = info.GetValue("Tag", typeof(object));
			try { id = info.GetString("Id"); }
			catch {}
		}

		public virtual IHandler Handler
		{
			get { return handler; }
		}

		/// <summary>
		/// Own data wins; otherwise the handler's Data is used; null when neither exists.
		/// </summary>
		public virtual IData Data
		{
			get
			{
				if (data != null)
					return data;
				else if (handler != null && handler.Data != null)
					return handler.Data;
				else
					return null;
			}
		}

		public virtual IRenderer Renderer
		{
			get { return renderer; }
			set { renderer = value; }
		}

		/// <summary>
		/// Null when there is no data, so callers such as GeoObjectList.BBox must skip it.
		/// </summary>
		public BoundingBox BBox
		{
			get 
			{
				if (Data != null)
					return Data.BBox;
				return null;
			}
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		} 

		public string Comments
		{
			get { return comments; }
			set { comments = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// The GUID is created on first read and kept, so later reads and serialization see the
		/// same value; until then the field written by GetObjectData is null.
		/// </summary>
		public string Id
		{
			get 
			{
				if (string.IsNullOrEmpty(id))
					id = Guid.NewGuid().ToString(); 
				return id;
			}
		}

		/// <summary>
		/// If set, GeoObject will be compressed while serializing (can greatly reduce file size).
		/// </summary>
		public bool CompressFile
		{
			get { return compressFile; }
			set { compressFile = value; }
		}

		public DateTime Time
		{
			get { return time; }
			set { time = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Clears data so Data resolves through the new handler.
		/// </summary>
		public virtual void SetContent(IHandler handler)
		{
			this.data = null;
			this.handler = handler;
		}

		/// <summary>
		/// Clears handler so the data object is the only content.
		/// </summary>
		public virtual void SetContent(IData data)
		{
			this.data = data;
			this.handler = null;
		}

		/// <summary>
		/// Requires both a resolved Data and that object's own HasData to be true.
		/// </summary>
		public virtual bool HasData()
		{
			return Data != null && Data.HasData();
		}

		/// <summary>
		/// Only a handler implementing IStateTrackable reports state; a plain data object or no
		/// handler gives false.
		/// </summary>
		public virtual bool IsWorking
		{
			get
			{
				IStateTrackable st = handler as IStateTrackable;
				if (st != null)
					return st.IsWorking;
				return false;
			}
		}

		public virtual bool IsError
		{
			get
			{
				IStateTrackable ih = handler as IStateTrackable;
				if (ih != null)
					return ih.IsError;
				return false;
			}
		}
		#region IScorableContent Members

		/// <summary>
		/// Created on first access, so the getter does not return null unless null was set
		/// explicitly.
		/// </summary>
		public ScorableContent Scoring
		{
			get
			{
				if (scoring == null)
					scoring = new ScorableContent();
				return scoring;
			}
			set
			{
				scoring = value;
			}
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone copies field references, so the copy shares handler, data, renderer, tag
		/// and scoring with the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Returns 0 only when Data, Handler and Renderer are the same instances in both objects;
		/// any difference gives -1 rather than an ordering. Null or a non-GeoObject throws
		/// ArgumentException.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			GeoObject go = obj as GeoObject;
			if (go != null)
			{
				if (Object.ReferenceEquals(go.Data, this.Data) && 
					Object.ReferenceEquals(go.Handler, this.Handler) &&
                    Object.ReferenceEquals(go.Renderer, this.Renderer))
					return 0;
				
				return -1;
			}
			else
				throw new ArgumentException("Object is not a GeoObject");
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Handler and data are stored as byte arrays, compressed when compressFile is set.
		/// Renderer and tag are handed to the formatter as objects.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			byte[] handlerData = null;
			byte[] dataData = null;
			if (handler != null)
			{
				handlerData = BinarizeObjects.Binarize(handler);
				if (compressFile)
					handlerData = Compress(handlerData);
			}

			if (data != null)
			{
				dataData = BinarizeObjects.Binarize(data);
				if (compressFile)
					dataData = Compress(dataData);
			}

			info.AddValue("CompressFile", compressFile);
			info.AddValue("Handler", handlerData);
			info.AddValue("Data", dataData);
			info.AddValue("Renderer", renderer);
			info.AddValue("Title", title);
			info.AddValue("Comments", comments);
			info.AddValue("Visible", visible);
			info.AddValue("Time", time);
			info.AddValue("Tag", tag);
			info.AddValue("Id", id);
		}

		#endregion

        /// <summary>
        /// Close must run before ToArray so the gzip stream flushes its remaining output into the
        /// memory stream. On an exception this returns null, which the constructor later reads as
        /// absent content.
        /// </summary>
        private static byte[] Compress(byte[] bytData)
        {
            try
            {
                MemoryStream stmm = new MemoryStream();
                Stream stmZipped;

                stmZipped = new GZipStream(stmm, CompressionMode.Compress);
                stmZipped.Write(bytData, 0, bytData.Length);
                stmZipped.Close();

                byte[] bytCompressedData = stmm.ToArray();

                return bytCompressedData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads 4096-byte chunks until Read returns 0 and appends each chunk to a list, so output
        /// of any length is collected. Returns null on an exception.
        /// </summary>
        private static byte[] DeCompress(byte[] bytInput)
        {
            int numRead = 0;
            int iBufferSize = 4096;
            byte[] bytBuffer = new byte[iBufferSize];
            MemoryStream stmInput = new MemoryStream(bytInput);
            Stream stmZipped = new GZipStream(stmInput, CompressionMode.Decompress);

            System.Collections.Generic.List<byte> output = new System.Collections.Generic.List<byte>(); 
            try
            {
                while (true)
                {
                    int iRead = stmZipped.Read(bytBuffer, 0, bytBuffer.Length);
                    if (iRead <= 0)
                        break;
                    numRead = numRead + iRead;
                    for (int i = 0; i < iRead; i++)
                        output.Add(bytBuffer[i]);
                }
                stmZipped.Close();
                byte[] returnValue = output.ToArray();

                return returnValue;
            }
            catch
            {
                return null;
            }
        }
	}

    [Serializable]
    public class GeoObjectList:List<GeoObject>, IScorableContent, ICloneable, IComparable
    {
        private string title = "";
        private string comments = "";
        private object tag;
        private ScorableContent scoring;

        public GeoObjectList() : base() 
        {
        }

        /// <summary>
        /// Skips objects with no box. The first box found is cloned so the running union is not the
        /// member's own instance, and each later box is added with +=. An empty list, or one with
        /// no boxes, gives null.
        /// </summary>
        public BoundingBox BBox
        {
            get
            {
                BoundingBox box = null;
                foreach (GeoObject go in this)
                    if (go.BBox != null)
                    {
                        if (box == null)
                            box = go.BBox.Clone() as BoundingBox;
                        else
                            box += go.BBox;
                    }
                return box;
            }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #region IScorableContent Members

        public ScorableContent Scoring
        {
            get
            {
                if (scoring == null)
                    scoring = new ScorableContent();
                return scoring;
            }
            set
            {
                scoring = value;
            }
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// The new list holds the same GeoObject references; title, comments, tag and scoring are
        /// not copied.
        /// </summary>
        public object Clone()
        {
            GeoObjectList clone = new GeoObjectList();
            foreach (GeoObject layer in this)
                clone.Add(layer);

            return clone;
        }
        #endregion
        #region IComparable Members

        /// <summary>
        /// Lists of different length return 1, for example a list of 2 compared with a list of 3.
        /// Otherwise both lists are walked in step, and any pair whose GeoObject.CompareTo is
        /// nonzero gives -1. Zero means every position holds reference-equal content. A
        /// non-GeoObjectList argument throws.
        /// </summary>
        public virtual int  CompareTo(object obj)
        {
            if (obj is GeoObjectList)
            {
                GeoObjectList list2 = (GeoObjectList)obj;

                if (list2.Count != this.Count)
                    return 1;

                System.Collections.Generic.IEnumerator<GeoObject> enumerator2 = this.GetEnumerator();
                foreach (GeoObject layer2 in list2)
                {
                    enumerator2.MoveNext();
                    if (layer2.CompareTo(enumerator2.Current) != 0)
                        return -1;
                }
                return 0;
            }
            else
                throw new ArgumentException("Object is not a GeoObjectList");

        }

        #endregion
    }
}
