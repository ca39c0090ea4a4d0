using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// A filter that represents the logical operator from OGC.
    /// </summary>
    /// <remarks>A logical operator acts upon one or more logical expressions, using standard logical operators And, Or, and Not.</remarks>
    [Serializable()]
    public class LogicalFilter : IFilter, IEnumerable<IFilter>
    {
        #region Class LogicalFilterIterator

        /// <summary>
        /// Represents an iterator for recursive filters.
        /// </summary>
        public class LogicalFilterIterator : IEnumerator<IFilter>
        {
            #region Members fields

            /// <summary>
            /// The filter whose Operands are walked. It is set to null by Dispose, after which
            /// MoveNext and Current throw.
            /// </summary>
            private LogicalFilter filter;

            /// <summary>
            /// The iterator of a nested LogicalFilter operand that is being walked first. It is
            /// null when the current position is a plain operand of this filter.
            /// </summary>
            private LogicalFilterIterator currentIterator;

            /// <summary>
            /// Starts at -1, meaning before the first operand, as IEnumerator requires; MoveNext
            /// must be called before Current.
            /// </summary>
            private int index = -1;

            #endregion

            #region Constructors

            public LogicalFilterIterator(LogicalFilter logFilter)
            {
                filter = logFilter;
            }

            #endregion

            #region IEnumerator<IFilter> Members

            /// <summary>
            /// Current delegates to the nested iterator while one is active, so nested logical
            /// filters are walked depth first.
            /// </summary>
            public IFilter Current
            {
                get
                {
                    return GetCurrent();
                }
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                filter = null;
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return GetCurrent();
                }
            }

            /// <summary>
            /// Moves to the next element of the sequence.
            /// </summary>
            /// <returns>Returns true if there are more elements in the sequence, otherwise it returns false.</returns>
            public bool MoveNext()
            {
                // While a nested iterator is active, it is advanced first. When it runs out, it is
                // dropped and true is still returned, so the position falls back to this filter's
                // operand at the same index.
                if (currentIterator != null)
                {
                    if (currentIterator.MoveNext())
                    {
                        return true;
                    }
                    else
                    {
                        currentIterator = null;
                        return true;
                    }
                }
                else
                {
                    // Steps to the next operand of this filter. When the operand is itself a
                    // LogicalFilter with at least one operand, a nested iterator is started on it
                    // at its first element.
                    if (index < filter.Operands.Count - 1)
                    {
                        index++;

                        LogicalFilter f2 = filter.Operands[index] as LogicalFilter;

                        if (f2 != null)
                        {
                            // The cast always succeeds because LogicalFilter.GetEnumerator always
                            // returns a LogicalFilterIterator.
                            LogicalFilterIterator iterator2 = f2.GetEnumerator() as LogicalFilterIterator;
                            if (iterator2.MoveNext())
                            {
                                currentIterator = iterator2;
                            }
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            public void Reset()
            {
                // Resetting drops any nested iterator and returns to the state before the first
                // operand, so the next MoveNext starts from the first operand again.
                index = -1;
                currentIterator = null;
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Gets the current element of the sequence.
            /// </summary>
            /// <returns>The current element in the sequence.</returns>
            /// <exception cref="InvalidOperationException">Thrown when index is invalid.</exception>
            private IFilter GetCurrent()
            {
                // The position is checked against this filter's Operands even when a nested
                // iterator is active, because index stays on the operand that owns that nested
                // iterator.
                if (index < 0 || index >= filter.Operands.Count)
                {
                    throw new InvalidOperationException("The enumerator is positioned before the first element or after the last element of the collection.");
                }

                if (currentIterator != null)
                {
                    return currentIterator.Current;
                }
                else
                {
                    return filter.Operands[index];
                }
            }

            #endregion
        }

        #endregion

        #region Members fields

        private LogicalOperators logicalOperator;
        /// <summary>
        /// The collection is created once per instance and exposed through a getter only. Callers
        /// add and remove operands directly in it, and no count rules are enforced until GetXml.
        /// </summary>
        private Collection<IFilter> operands = new Collection<IFilter>();

        #endregion

        #region Constructors

        /// <summary>
        /// Only the operator is set here; operands are added afterwards through Operands.
        /// </summary>
        public LogicalFilter(LogicalOperators logicalOperator)
        {
            Operator = logicalOperator;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the logical operator of the filter.
        /// </summary>
        public LogicalOperators Operator
        {
            get { return logicalOperator; }
            set { logicalOperator = value; }
        }

        /// <summary>
        /// Gets a collection of <see cref="IFilter"/> used as operands for the specified OGC Logical Operator.
        /// </summary>
        public Collection<IFilter> Operands
        {
            get { return operands; }
        }

        /// <summary>
        /// Gets the xml for the specified OGC logical filter spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b>.</remarks>
        /// <returns>A string with the xml for the specified OGC logical filter spec.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the member fields are not set or are not set correctly.</exception>
        public string GetXml(GML.GmlVersions version)
        {
            //Check the filter request members fields.
            if (Operands.Count == 0)
            {
                // The operand-count rules are: Not takes exactly one operand, while And and Or
                // take two or more. An empty collection fails for every operator.
                throw new InvalidOperationException("You need at least one operand for the 'Not' operator or at least two operands for the 'And' & 'Or' operators.");
            }
            if (Operands.Count == 1 && Operator != LogicalOperators.Not)
            {
                throw new InvalidOperationException("You need at least two operands for the 'And' & 'Or' operators.");
            }
            if (Operands.Count > 1 && Operator == LogicalOperators.Not)
            {
                throw new InvalidOperationException("You need exactly and only one operand for the 'Not' operator.");
            }

            //Create the xml.
            StringBuilder builder = new StringBuilder();

            // An operator value outside And, Or and Not leaves both tags null.
            // StringBuilder.Append ignores null, so only the operands would be written.
            XmlTagInfo tagInfo = GetXmlTagInfo(Operator);

            builder.Append(tagInfo.OpenTag);

            foreach (IFilter filter in Operands)
            {
                // Each operand is written in collection order and receives the same version, so
                // nested spatial filters use the same GML encoding as this filter.
                builder.Append(filter.GetXml(version));
            }

            builder.Append(tagInfo.CloseTag);

            return builder.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the xml tag info for a specified logical operator.
        /// </summary>
        /// <param name="logicOperator">A <see cref="LogicalOperators"/> that specifies the type of the operator.</param>
        /// <returns>The xml tag info.</returns>
        private static XmlTagInfo GetXmlTagInfo(LogicalOperators logicOperator)
        {
            XmlTagInfo tagInfo = new XmlTagInfo();

            switch (logicOperator)
            {
                case LogicalOperators.And:
                    tagInfo.OpenTag = "<ogc:And>";
                    tagInfo.CloseTag = "</ogc:And>";
                    break;
                case LogicalOperators.Or:
                    tagInfo.OpenTag = "<ogc:Or>";
                    tagInfo.CloseTag = "</ogc:Or>";
                    break;
                case LogicalOperators.Not:
                    tagInfo.OpenTag = "<ogc:Not>";
                    tagInfo.CloseTag = "</ogc:Not>";
                    break;
            }

            return tagInfo;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns a logical filter if the xml node represent an OGC logical spec filter.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>A logical filter class.</returns>
        internal static IFilter Parse(XmlNode node, XmlNamespaceManager nsmgr, GML.GmlVersions gmlVersion)
        {
            // The element's local name must match an enum member name exactly, such as "And", "Or"
            // or "Not". Any other name makes Enum.Parse throw, and this method does not catch it.
            string localName = node.LocalName;

            //Get the logical operator.
            LogicalOperators logicalOp = (LogicalOperators)Enum.Parse(typeof(LogicalOperators), localName);

            //Create the logic filter.
            LogicalFilter output = new LogicalFilter(logicalOp);

            //Get the operands.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Every child node is passed to the parser, including whitespace or comment nodes
                // if the document keeps them. Whatever ParseNode returns for a child, including
                // null, is added as an operand.
                output.Operands.Add(FilterParser.ParseNode(node.ChildNodes[i], nsmgr, gmlVersion));
            }

            return output;
        }

        #endregion

        #region IFilter Members

        public FilterTypes FilterType
        {
            get { return FilterTypes.Logical; }
        }

        #endregion

        #region IEnumerable<IFilter> Members

        public IEnumerator<IFilter> GetEnumerator()
        {
            // Enumerating walks nested logical filters depth first instead of only the direct
            // Operands.
            return new LogicalFilterIterator(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new LogicalFilterIterator(this);
        }

        #endregion
    }
}
