/*
 * Keeps the comparison operator names a service accepts; Supports is an exact, case-sensitive
 * lookup in that collection, so a name stored with different casing is not found.
 */
using System;
using System.Collections.Specialized;

namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class ComparisonFiltering
    {
        public ComparisonFiltering() { }

        public StringCollection Operators { get { return this.operators; } }

        public bool Supports(string oper) { return this.operators.Contains(oper); }
        private StringCollection operators = new StringCollection();
    }
}
