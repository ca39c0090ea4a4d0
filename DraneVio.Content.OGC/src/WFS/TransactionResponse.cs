using System;
using System.Xml;

namespace DraneVio.Content.OGC.WFS {
    /// <summary>
    /// Transaction Response class.
    /// </summary>
    [Serializable()]
    public class TransactionResponse {

        #region Internal Members

        /// <summary>
        /// Starts as a new instance, so Status is never null before the reply is parsed.
        /// </summary>
        internal TransactionResponseStatus status = new TransactionResponseStatus();
        /// <summary>
        /// Empty strings rather than null, so Locator and Message can be read without null checks.
        /// </summary>
        internal string locator = "";
        internal string message = "";
        internal XmlDocument responseXml = null;

        /// <summary>
        /// Null means the reply carried no count, which is different from a count of zero.
        /// </summary>
        internal Nullable<int> totalInserted = null;
        internal Nullable<int> totalUpdated = null;
        internal Nullable<int> totalDeleted = null;

        #endregion

        #region Public Members

        /// <summary>
        /// Constructor.
        /// </summary>
        public TransactionResponse() {
        }

        /// <summary>
        /// Returns the type of status of the transaction
        /// </summary>
        public TransactionResponseStatus Status {
            get {
                return this.status;
            }
        }

        /// <summary>
        /// If the response is a transaction failure, the Locator attribute will contain the
        /// XML Element in the request that is failing the transaction.
        /// </summary>
        public string Locator {
            get {
                return this.locator;
            }
        }

        /// <summary>
        /// If the response is a transaction failure, the Message attribute will contain the
        /// error reported by the service.
        /// </summary>
        public string Message {
            get {
                return this.message;
            }
        }

        /// <summary>
        /// For advanced uses. Contains the whole response in an XML Document, with the same format given by the service.
        /// </summary>
        public XmlDocument ResponseXml {
            get {
                return this.responseXml;
            }
        }

        /// <summary>
        /// If the transactions of type Insert was successful, returns the number of features which were inserted.
        /// </summary>
        public int TotalInserted {
            get {
                // A missing count comes back as -1, so a result of 0 means the service really
                // reported zero features.
                if (!totalInserted.HasValue) {
                    return -1;
                }

                return (int)this.totalInserted;
            }
        }

        /// <summary>
        /// If the transactions of type Update was successful, returns the number of features which were updated.
        /// </summary>
        public int TotalUpdated {
            get {
                // Same -1 rule: no update count in the reply gives -1.
                if (!totalUpdated.HasValue) {
                    return -1;
                }

                return (int)this.totalUpdated;
            }
        }

        /// <summary>
        /// If the transactions of type Delete was successful, returns the number of features which were deleted.
        /// </summary>
        public int TotalDeleted {
            get {
                // Same -1 rule: no delete count in the reply gives -1.
                if (!totalDeleted.HasValue) {
                    return -1;
                }

                return (int)this.totalDeleted;
            }
        }
        #endregion
    }

}
