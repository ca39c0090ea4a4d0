using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace DraneVio.Content.Features
{
    /// <summary>
    ///  Class implements the note object, source is classified as feature
    /// </summary>
    [Serializable]
    public class ItemNote : ItemElement, IScorableContent
    {
        #region Private members/properties

        /// <summary>
        /// Null until assigned; Clone and Dispose both check for null before using it.
        /// </summary>
        private ItemMember media                = null;
        private ContactInfo contact             = new ContactInfo();
        private Guid id                         = Guid.Empty;
        private Color color;
        /// <summary>
        /// Set when the note is constructed, so a default note carries its creation time rather
        /// than a zero date.
        /// </summary>
        private DateTime dateTime               = DateTime.Now;
        private ItemGeometry geometry           = null;
        private object symbol                   = null;
        private ScorableContent scoring = null;

        #endregion


        #region CTors
        /// <summary>
        /// Default constructor 
        /// </summary>
        public ItemNote()
		{
		}
        #endregion

        #region Public members/properties

        /// <summary>
        /// Id of this note
        /// </summary>
        public Guid Id
        {
            set { id = value; }
            get { return id; }
        }

        /// <summary>
        /// The note's media items
        /// </summary>
        public ItemMember Media
        {
            set { media = value; }
            get { return media; }
        }

        /// <summary>
        /// The note's contact informations
        /// </summary>
        public ContactInfo Contact
        {
            set { contact = value; }
            get { return contact; }
        }
 
        /// <summary>
        /// The text of the note
        /// </summary>
        public string Text
        {
            get
            {
                // A null Value gives a null Text rather than an empty string.
                if (Value == null) return null;

                return Value.ToString();
            }
            // Any object may be stored in Value; Text returns its ToString() form.
            set { Value = value; }
        }

        /// <summary>
        /// Color of the note
        /// </summary>
        public Color Color
        {
            set { color = value; }
            get { return color; }
        }

        /// <summary>
        /// Is used to store date/time of the note's creation
        /// </summary>
        public DateTime DateTime
        {
            set { dateTime = value; }
            get { return dateTime; }
        }

        /// <summary>
        /// The note's geometry
        /// </summary>
        public ItemGeometry Geometry
        {
            set { geometry = value; }
            get { return geometry; }
        }

        /// <summary>
        /// The note's symbol
        /// </summary>
        public object Symbol
        {
            set { symbol = value; }
            get { return symbol; }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Translates all references to real clone of the object`s state
        /// </summary>
        /// <returns>Complete clone of the item</returns>
        public override object Clone()
        {
            // MemberwiseClone shares geometry and scoring with the original; only Media, Contact
            // and a cloneable Symbol are copied below.
            ItemNote note = this.MemberwiseClone() as ItemNote;

            // Fix references
            if (this.Media != null)
            {
                note.Media = Media.Clone() as ItemMember;
            }
            if (this.Contact != null)
            {
                note.Contact = Contact.Clone() as ContactInfo;
            }
            // A Symbol that is not ICloneable stays shared between the original and the clone.
            if (this.Symbol is System.ICloneable)
            {
                note.Symbol = ((System.ICloneable)this.Symbol).Clone();
            }
            return note;
        }

        /// <summary>
        /// Disposes all unmanaged resources
        /// </summary>
        public override void Dispose()
        {
            // Only the media item is disposed; the other members hold nothing to release here.
            if (this.media != null) this.media.Dispose();
        }

        #endregion

        #region IScorable members/properties implementation

        /// <summary>
        /// Score of the content
        /// </summary>
        public ScorableContent Scoring
        {
            get
            {
                // Created on first read, so Scoring never returns null unless null is assigned and
                // then read before the next get.
                if (scoring == null)
                {
                    scoring = new ScorableContent();
                }
                return scoring;
            }
            set { scoring = value; }
        }
        #endregion

    }

}
