/*
 * Extends a layer with WFS operations and a default SRS. AddOperation stores operation names in
 * lower case and returns the existing index for a duplicate in any casing, and SupportsOperation
 * lower-cases its query before the lookup.
 */
using System;
using System.Collections.Specialized;
using DraneVio;

namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public class LayerItemWFS : LayerItem
	{
        public LayerItemWFS() { }

        /// <summary>
        /// Null until assigned; AddOperation and SupportsOperation both call IndexOf on it, so it
        /// must be set before either is used.
        /// </summary>
        private StringCollection operations;
		public StringCollection Operations
		{
			get{ return operations;}
			set{ operations = value;}
		}
        public int AddOperation(string newOperation)
        {
            int i = this.operations.IndexOf(newOperation.ToLower());
            if (i >= 0)
                return i;
            else
                return this.operations.Add(newOperation.ToLower());
        }
        /// <summary>
        /// Only the query is lower-cased, so entries supplied through the setter that contain
        /// upper-case letters are not found.
        /// </summary>
        public bool SupportsOperation(string operation) { return this.operations.IndexOf(operation.ToLower()) >= 0; }

        private string defaultSRS;
		public string DefaultSRS
		{
			get{ return defaultSRS;}
			set{ defaultSRS = value;}
		}
	}
}
