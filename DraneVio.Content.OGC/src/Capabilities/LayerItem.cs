/*
 * Describes one layer from a capabilities document, inheriting the lat/lon bounding box, the
 * bounding box list and the SRS table from its parent layer. Each getter returns the layer's own
 * value if it has one; otherwise it walks up Parent until some layer has a value, and returns null
 * when none does. The Add methods copy the inherited collection into the layer on first use and
 * then add to that copy, so a child that already has its own collection does not see later
 * additions to its parent. SRS lookups ignore case.
 */
using System;
using System.Collections.Generic;
using DraneVio;

namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public class LayerItem : LayerInfo
	{
        public LayerItem() { }

        private string namespaceText;
        /// <summary>
        /// Every inherited lookup follows this link, so the chain must end in a layer with no
        /// Parent for those lookups to terminate.
        /// </summary>
        private LayerItem parent;        
        private BoundingBox llBBox; // Lat/Lon bouning box
        
        private List<BoundingBox> boundingBoxes;
        /// <summary>
        /// Keys are SRS names; AddSRS stores true as every value, and no code in this class reads
        /// the values.
        /// </summary>
        private Dictionary<string, bool> srsTable; // contains SRS/bool states

        /// <summary>
        /// Namespace
        /// </summary>
        public string Namespace
        {
            get { return namespaceText; }
            set { namespaceText = value; }
        }
     
        /// <summary>
        /// Parent LayerItem
        /// </summary>
        public LayerItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// LatitudeLongitudeBoundingBox
        /// </summary>
        public BoundingBox LLBoundingBox
        {
            get
            {
                // Example: a child with no box of its own, under a parent that has one, returns
                // the parent's box object itself rather than a copy.
                if (this.llBBox == null)
                {
                    if (this.Parent == null)
                        return null;
                    else
                        return this.Parent.LLBoundingBox;
                }
                else
                    return llBBox;
            }
            set { llBBox = value; }
        }

        /// <summary>
        /// More common form of the BoundingBox
        /// </summary>
        public List<BoundingBox> GetBoundingBoxes()
        {
            // Returns the ancestor's list instance, so a caller adding to it directly changes the
            // ancestor; AddBoundingBox avoids this by copying first.
            if (boundingBoxes == null)
            {
                if (this.Parent == null)
                    return null;
                else
                    return this.Parent.GetBoundingBoxes();
            }
            else
                return boundingBoxes;
        }

        public int AddBoundingBox(BoundingBox bbox)
        {
            // On the first add to this layer the inherited boxes are copied in. For example, with
            // a parent that has 2 boxes, one add gives this layer 3 boxes and returns index 2.
            if (boundingBoxes == null)
            {   List<BoundingBox> parentBboxes = this.GetBoundingBoxes();
                if (parentBboxes != null)
                    boundingBoxes = new List<BoundingBox>(parentBboxes);
                else
                    boundingBoxes = new List<BoundingBox>();
            }
            boundingBoxes.Add(bbox);
            return boundingBoxes.Count - 1;
        }

        /// <summary>
        /// Table of supported coordinate spatial reference systems
        /// </summary>
        public Dictionary<string, bool> GetSrsTable()
        {
            // Same walk up the Parent chain as GetBoundingBoxes, returning the ancestor's table
            // instance itself.
            if (srsTable == null)
            {
                if (this.Parent == null)
                    return null;
                else
                    return this.Parent.GetSrsTable();
            }
            else
                return srsTable;
        }

        public List<string> GetSrsList()
        {
            Dictionary<string,bool> table = this.GetSrsTable();
            // Returns null rather than an empty list when neither this layer nor any ancestor
            // knows an SRS.
            if (table == null || table.Count <= 0)
                return null;
            List<string> result = new System.Collections.Generic.List<string>(table.Count);
            foreach (string srs in table.Keys)
                result.Add(srs);
            return result;
        }

        public List<CoordinateReferenceSystem> GetSrsObjectList()
        {
            Dictionary<string, bool> table = this.GetSrsTable();
            if (table == null || table.Count <= 0)
                return null;
            List<CoordinateReferenceSystem> result = new List<CoordinateReferenceSystem>(table.Count);
            // A new CoordinateReferenceSystem is built for each name on every call.
            foreach (string srs in table.Keys)
                result.Add(new CoordinateReferenceSystem(srs));
            return result;
        }

        public void AddSRS(string newSRS)
        {   if (srsTable == null)
            {   Dictionary<string, bool> parentSrsTable = this.GetSrsTable();
                // If an ancestor already lists the SRS, the layer keeps sharing the inherited
                // table and adds nothing. For example, when the parent has EPSG:4326,
                // AddSRS("epsg:4326") returns at once. Otherwise the inherited entries are copied
                // into a new case-insensitive table before the new name is added.
                if (parentSrsTable != null)
                {   if (parentSrsTable.ContainsKey(newSRS.ToUpper()))
                        return; // no need to add
                    else
                        this.srsTable = new Dictionary<string, bool>(parentSrsTable, StringComparer.OrdinalIgnoreCase);
                }
                else
                    this.srsTable = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            }
            // Dictionary.Add throws on an existing key and the exception is swallowed, so adding a
            // name that differs only in case does nothing.
            try
            { this.srsTable.Add(newSRS, true); }
            catch { }
        }

        /// <summary>
        /// Returns false when neither this layer nor any ancestor has an SRS table; otherwise the
        /// name is upper-cased before the lookup.
        /// </summary>
        public bool SupportsSRS(string srs)
        {   Dictionary<string, bool> table = this.GetSrsTable();
            if (table == null)
                return false;
            else
                return table.ContainsKey(srs.ToUpper());
        }

        /// <summary>
        /// tries to find the SRS in list starting with urn head and ending with value
        /// try to be cse insensitive
        /// </summary>
        public bool SupportsSRS(string urnHead, int value)
        {
            // Example: urnHead "urn:ogc:def:crs:EPSG:" with value 4326 matches
            // "URN:OGC:DEF:CRS:EPSG::4326", since the prefix is compared upper-cased and the name
            // ends with ":4326". Value 326 would not match, because a colon must come directly
            // before the digits.
            Dictionary<string, bool> table = this.GetSrsTable();
            if (table == null)
                return false;
            urnHead = urnHead.ToUpper();
            foreach (string srs in table.Keys)
                if (srs.ToUpper().StartsWith(urnHead) && srs.EndsWith(":" + value.ToString()))
                    return true;
            return false;
        }

        /// <summary>
        /// tries to find the SRS in list starting with urn head and ending with value
        /// try to be case insensitive
        /// </summary>
        public string GetSupportedSRS(string urnHead, int value)
        {
            // Same test as SupportsSRS(urnHead, value), but returns the stored name with its own
            // casing; when several names match, the first key the dictionary enumerates is
            // returned.
            Dictionary<string, bool> table = this.GetSrsTable();
            if (table == null)
                return null;
            urnHead = urnHead.ToUpper();
            foreach (string srs in table.Keys)
                if (srs.ToUpper().StartsWith(urnHead) && srs.EndsWith(":" + value.ToString()))
                    return srs;
            return null;
        }
       
        public override string ToString()
        {
            // Falls back to Name when Title is null or empty.
            if (this.Title == null || this.Title.Length == 0)
                return this.Name;
            else
                return this.Title;
        }

        /// <summary>
        /// A slot where callers can attach their own object; no code in this class reads it.
        /// </summary>
        private object tag;
        public object Tag
        {   get { return this.tag; }
            set { this.tag = value; }
        }
	}
}
