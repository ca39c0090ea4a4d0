/*
 * Adds WCS data to a layer: a time span held as two strings that default to empty rather than
 * null, and a coverage description that stays null until it is assigned.
 */
using System;
using DraneVio;

namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public class LayerItemWCS : LayerItem
    {
        public LayerItemWCS() { }

        private string timespanFrom = "";
        public string TimespanFrom
        {
            get { return this.timespanFrom; }
            set { this.timespanFrom = value; }
        }

        private string timespanTo = "";
        public string TimespanTo
        {
            get { return this.timespanTo; }
            set { this.timespanTo = value; }
        }

        public Content.OGC.WCS.CoverageDescription CoverageDescription { get; set; }
    }
}
