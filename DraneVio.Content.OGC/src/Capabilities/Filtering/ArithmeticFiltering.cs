/*
 * Records whether simple arithmetic is supported in filters and which named functions, each with
 * its argument count, may be used; the function list is created up front and filled in place.
 */
using System.Collections.Generic;

namespace DraneVio.Content.OGC.Capabilities.Filtering
{
    public class ArithmeticFiltering
	{
        public ArithmeticFiltering() { }

		private bool supportsSimpleArithmetic;
        public bool SupportsSimpleArithmetic
        {
            get { return supportsSimpleArithmetic; }
            set { supportsSimpleArithmetic = value; }
        }

        public List<FunctionFiltering> Functions { get { return this.functions; } }
        private List<FunctionFiltering> functions = new List<FunctionFiltering>();
	}
}
