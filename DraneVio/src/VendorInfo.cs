using System;

namespace DraneVio
{
    /// <summary>
    /// Provides info about a vendor/provider of any component that provides something of value.
    /// This class supports cloning and is serializable.
    /// </summary>
    [Serializable]
    public class VendorInfo : ContactInfo
    {

        /// <summary>
        /// Version is held as free text rather than System.Version, so any form is accepted and
        /// nothing checks or compares it.
        /// </summary>
        private string version;
        private string fees;
        #region Constructors

        /// <summary>
        /// Clone is inherited from ContactInfo, and because MemberwiseClone keeps the runtime type
        /// it returns a VendorInfo with Version and Fees copied along.
        /// </summary>
        public VendorInfo() { }

        #endregion

        #region Public Members
        /// <summary>
        /// The version of the component
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Fees (if any) to use the component
        /// </summary>
        public string Fees
        {
            get { return fees; }
            set { fees = value; }
        }

        #endregion

    }
}
