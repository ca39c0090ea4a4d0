/*
 * Holds the names of the spatial operators a service supports; Supports does an exact,
 * case-sensitive Contains lookup, so names must be stored exactly as they will later be queried.
 */
using System;
using System.Collections.Specialized;

namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    /// <summary>
    /// Describes spatial operations
    /// </summary>
    public class SpatialFiltering
	{
        public SpatialFiltering() { }

        public StringCollection Operators { get { return this.operators; } }

        public bool Supports(string oper) { return this.operators.Contains(oper); }
        private StringCollection operators = new System.Collections.Specialized.StringCollection();
    }
}
