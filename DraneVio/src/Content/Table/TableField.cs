/*
 * Describes one column of a feature table: its name, title, namespace, .NET type, optional length
 * and list of allowed values. It also carries flags for whether the column holds geometry and
 * whether it came from an attribute. TableAnalysis uses IsGeometry and Type to find geometry
 * columns.
 */
using System;
using System.Collections.Generic;

namespace DraneVio.Content.Table
{
    [Serializable]
    public class TableField
    {
        private string name;


        private string title;


        private string nameSpace;


        private Type type;

        private int length = -1;//-1 is no-length

 
        private List<string> enumerations;

        private bool isGeometry;

        private bool isFromAttribute;


        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string NameSpace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }

        public string TypeOrigin { get; set; }
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        public int Length {
            get { return length; }
            set { length = value; }
        }
        

        /// <summary>
        /// Starts as null; no list is created when this is read.
        /// </summary>
        public List<string> Enumerations
        {
            get
            {
                return enumerations;
            }
            set
            {
                enumerations = value;
            }
        }


        /// <summary>
        /// TableAnalysis treats a column as geometry only when this is true, whatever Type holds.
        /// Among geometry columns, one whose Type is Envelope is taken as a bounding box.
        /// </summary>
        public bool IsGeometry
        {
            get { return isGeometry; }
            set { isGeometry = value; }
        }

        public bool IsFromAttribute
        {
            get
            {
                return isFromAttribute;
            }
            set
            {
                isFromAttribute = value;
            }
        }

        

    }
}
