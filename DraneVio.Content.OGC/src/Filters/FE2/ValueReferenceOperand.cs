/*
 * Holds a property path and writes it as a fes:ValueReference element.
 */
using System;
using System.Xml.XPath;

using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters.FE2
{
    /// <summary>
    /// An expression that identifies a property value
    /// </summary>
    [Serializable()]
    public class ValueReferenceOperand : IOperand
    {
        public ValueReferenceOperand() { }
        public ValueReferenceOperand(string value) { this.Value = value; }

        public string Value { get; set; }

        public string GetXml()
        {
            // A null Value concatenates as empty text, giving an empty element.
            return "<fes:ValueReference>" + Value + "</fes:ValueReference>";
        }
    }
}
