using System;
using DraneVio.Content;

namespace DraneVio.Content
{
    /// <summary>
    /// Is the base class implements the interface <see cref="ISource"/> interface
    /// </summary><remarks>
    /// The class provides general data information as vendor information and the data`s extent.
    /// </remarks>
    [Serializable]
    public class SourceObject : MarshalByRefObject, ISource
    {

        #region Protected members

        /// <summary>
        /// Information about the "data vendor". 
        /// </summary>
        private VendorInfo info = new VendorInfo();
        /// <summary>
        /// The data`s extent. This is the minimum-maximum coordinate listing of 2D (X,Y) nature.
        /// </summary>
        private BoundingBox boundingBox = new BoundingBox();

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor, initializes a new instance of the DataSource class
        /// </summary>
        public SourceObject()
        {
        }

        /// <summary>
        /// Vendor information providers
        /// </summary>
        /// <value>Provides a read/write source information base on the class <see cref="VendorInfo"/></value>
        public VendorInfo Info
        {
            // Read-only; the VendorInfo instance is created with the object and edited in place.
            get { return info; }
        }

        /// <summary>
        /// The data`s extent
        /// </summary>
        /// <value>Provides the data`s extent.</value>
        public BoundingBox BBox
        {
            // Starts as an empty BoundingBox; the setter accepts null.
            get { return boundingBox; }
            set { boundingBox = value; }

        }

        #endregion
    }

    /// <summary>
    /// SourceFileBase encapsulates all features/methods all operations with file IO operations share
    /// </summary>
    [Serializable]
    public abstract class SourceFileBase : SourceObject
    {
        #region Private members

        /// <summary>
        /// Current file storage location
        /// </summary>
        private string m_filePath;

        /// <summary>
        /// Current file storage name
        /// </summary>
        private string m_fileName;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets/sets the file name used for serialization/deserialization operations 
        /// </summary>
        public virtual string FileName
        {
            get { return this.m_fileName; }
            set 
            {
                // A full path is split here: the name part is kept, and the directory part
                // replaces FilePath only when it is not empty.
                m_fileName = System.IO.Path.GetFileName(value);
                string t_filePath = System.IO.Path.GetDirectoryName(value);
                // A bare name such as "a.xml" leaves the earlier FilePath unchanged.
                if (t_filePath != null && t_filePath != string.Empty)
                    m_filePath = t_filePath;
            }
        }

        /// <summary>
        /// Gets/sets the file storage location used for serialization/deserialization operations
        /// </summary>
        public virtual string FilePath
        {
            get { return m_filePath; }
            set 
            {
                m_filePath = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Describes a source that is stored in the file system
    /// </summary>
    [Serializable]
    public class SourceFile : SourceFileBase
    {
        /// <summary>
        /// Gets the complete file name, depending on where the file it was written
        /// or shall be saved (file path + file name)
        /// </summary>
        public virtual string FullFileName
        {
            // Path.Combine throws when FilePath or FileName is null, so both must be set first.
            get { return System.IO.Path.Combine(FilePath, FileName); }
        }
    }

}
