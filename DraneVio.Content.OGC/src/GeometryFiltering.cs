using System;
namespace DraneVio.Content.OGC
{
    /// <summary>
    /// Class that contains the geometry filterting information.
    /// </summary>
    public class GeometryFiltering
    {
        /// <summary>
        /// Gets the set of operands.
        /// </summary>
        /// <value>A <see cref="System.Collections.Specialized.StringCollection"/> of actual operands.</value>
        public System.Collections.Specialized.StringCollection Operands
        {
            // The collection is created once per instance and returned directly, so callers fill
            // it through this getter.
            get { return operands; }
        }

        /// <summary>
        /// Determines whether the set of operands support a particular operand.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>True if the set of operands contatin the specified operand; otherwise false.</returns>
        public bool Supports(string operand)
        {
            // StringCollection.Contains uses ordinal string equality, so the match is
            // case-sensitive.
            return operands.Contains(operand);
        }

        /// <summary>
        /// Defaults constructor of <see cref="GeometryFiltering"/> class.
        /// </summary>
        public GeometryFiltering() { }

        private System.Collections.Specialized.StringCollection operands =
            new System.Collections.Specialized.StringCollection();
    }
}
