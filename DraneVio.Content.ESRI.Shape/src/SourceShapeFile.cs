/*
 * Describes a shapefile source by FilePath and FileName and derives from them the paths of the
 * matching .shx, .shp, .dbf and .cpg files.
 */
using System;
using System.IO;
using DraneVio;
using DraneVio.Content.Features;

namespace DraneVio.Content.ESRI.Shape
{
    [Serializable]
    public class SourceShapeFile : SourceFileBase
    {
        #region C'Tor

        public SourceShapeFile() { }

        #endregion

        #region accessors

        /// <summary>
        /// Each path is null while FilePath or FileName is unset. Otherwise any extension on
        /// FileName is replaced, so FileName "roads.shp" in folder "data" gives roads.shx inside
        /// data.
        /// </summary>
        public String IndexFile
        {
            get
            {
                if (FilePath == null || FileName == null)
                    return null;

                return Path.ChangeExtension(Path.Combine(FilePath, FileName), ".shx");
            }
        }

        public String ShapeFile
        {
            get
            {
                if (FilePath == null || FileName == null)
                    return null;

                return Path.ChangeExtension(Path.Combine(FilePath, FileName), ".shp");
            }
        }

        public String DbfFile
        {
            get
            {
                if (FilePath == null || FileName == null)
                    return null;

                return Path.ChangeExtension(Path.Combine(FilePath, FileName), ".dbf");
            }
        }

        public String CpgFile
        {
            get
            {
                if (FilePath == null || FileName == null)
                    return null;

                return Path.ChangeExtension(Path.Combine(FilePath, FileName), ".cpg");
            }
        }

        #endregion
    }
}
