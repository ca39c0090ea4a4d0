using System;

namespace DraneVio
{
    /// <summary>
    /// A generic Contact Information class that provides common fields and cloning support. It is derived by <see cref="VendorInfo"/>.
    /// </summary>
    [Serializable]
    public class ContactInfo : ICloneable
    {
        private string name;
        private string title;
        private string abstractText;
        private string keywords;
        private string company;
        private string webAddress;
        private string comments;
        /// <summary>
        /// Address is the only field of a reference type that can change after it is set, so it is
        /// the one a shallow Clone leaves shared between copies.
        /// </summary>
        private Address address;

        #region Constructors

        /// <summary>
        /// All fields start as null, so consumers must check Name, Address and the others before
        /// using them.
        /// </summary>
        public ContactInfo() { }

        #endregion

        #region Public Members
        /// <summary>
        /// The name of the contact
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The title of the contact
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// The description or abstract about the contact
        /// </summary>
        public string Abstract
        {
            get { return abstractText; }
            set { abstractText = value; }
        }

        /// <summary>
        /// Some keywords used to describe the contact
        /// </summary>
        public string Keywords
        {
            get { return keywords; }
            set { keywords = value; }
        }

        /// <summary>
        /// The Company
        /// </summary>
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        /// <summary>
        /// A web address
        /// </summary>
        public string WebAddress
        {
            get { return webAddress; }
            set { webAddress = value; }
        }

        /// <summary>
        /// Some miscellaneous comments
        /// </summary>
        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        /// <summary>
        /// Contact's <see cref="Address"/>
        /// </summary>
        public Address Address
        {
            get { return address; }
            set { address = value; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies each field as it stands, so the clone and the original share
            // the same Address instance; changing a property of that Address through either object
            // shows through the other. Strings are immutable, so the string fields are never
            // affected this way.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
