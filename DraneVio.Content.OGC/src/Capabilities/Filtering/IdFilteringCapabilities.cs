/*
 * Holds two independent flags for identifier-based filtering, one for GmlObjectId and one for Fid;
 * both start false and change only through their setters.
 */
namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class IdFilteringCapabilities
    {
        public IdFilteringCapabilities() { }
     
        private bool supportsGmlObjectId;
        public bool SupportsGmlObjectId
        {
            get { return supportsGmlObjectId; }
            set { supportsGmlObjectId = value; }
        }

        private bool supportsFid;
        public bool SupportsFid
        {
            get { return supportsFid; }
            set { supportsFid = value; }
        }

    }
}
