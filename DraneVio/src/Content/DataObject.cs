/*
 * Base for content objects, carrying a bounding box and vendor information. It reports no data and
 * clears nothing until a subclass overrides HasData and ClearData.
 */
using System;

namespace DraneVio.Content
{
    [Serializable]
    public class DataObject : MarshalByRefObject, IData
    {
        private BoundingBox bbox;
        private VendorInfo info = new VendorInfo();

        public VendorInfo Info
        {
            get { return info; }
            set { info = value; }
        }
        public BoundingBox BBox
        {
            get { return bbox; }
            set { bbox = value; }
        }


        public virtual bool HasData() { return false; }
        public virtual void ClearData() { }
    }
}
