using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraneVio
{
	/// <summary>
	/// BoundingBox is a minimum bounding/enclosing rectangle of axis-parrallel geometry
	/// </summary>
	[Serializable]
	public sealed class BoundingBox : ICloneable
	{
		/// <summary>
		/// Set keeps Min &lt;= Max on each axis. The property setters, Shift and Expand do not
		/// reorder. The parameterless constructor leaves X and Y at 0, which IsValid accepts.
		/// </summary>
		private double minx;
		private double miny;
		private double maxx;
		private double maxy;
		private double minz = double.NaN;
		private double maxz = double.NaN;
		/// <summary>
		/// Created eagerly so CRS.GetSRS() can be called on any box, as operator + does. Its SRS
		/// starts as null.
		/// </summary>
		private CoordinateReferenceSystem crs = new CoordinateReferenceSystem();

		/// <summary>
		/// Creates new (empty) Bounding Box consisting of 4 double type coordinates (x0,y0,x1,y1). Z values are initialized as NAN
		/// </summary>
		public BoundingBox()
		{
		}

		/// <summary>
		/// Creates Bounding Box, sets Min and Max region point to (x0,y0) and (x1,y1), Z set to NAN, Coordinate System as empty string
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		public BoundingBox(double x0, double y0, double x1, double y1)
			: this()
		{
			Set(x0, y0, x1, y1, "");
		}

		/// <summary>
		/// Creates Bounding Box, sets Min and Max region point to (x0,y0) and (x1,y1), Z set to NAN, sets Coordinate System
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		/// <param name="srs">Spatial Reference System </param>
		public BoundingBox(double x0, double y0, double x1, double y1, string srs)
			: this()
		{
			Set(x0, y0, x1, y1, srs);
		}

		/// <summary>
		/// Creates Bounding Box, sets Min and Max region point to (x0,y0,z0) and (x1,y1,z1), sets Coordinate System
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="z0">First Minimum Value (Z)</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		/// <param name="z1">Second Maximum Value (Z)</param>
		/// <param name="srs">Spatial Reference System </param>
		public BoundingBox(double x0, double y0, double z0, double x1, double y1, double z1, string srs)
			: this()
		{
			Set(x0, y0, z0, x1, y1, z1, srs);
		}

		/// <summary>
		/// Minimum X Value
		/// </summary>
		public double MinX
		{
			get
			{
				return minx;
			}
			set
			{
				minx = value;
			}
		}

		/// <summary>
		/// Minimum Y Value
		/// </summary>
		public double MinY
		{
			get
			{
				return miny;
			}
			set
			{
				miny = value;
			}
		}

		/// <summary>
		///  Maximum X Value
		/// </summary>
		public double MaxX
		{
			get
			{
				return maxx;
			}
			set
			{
				maxx = value;
			}
		}

		/// <summary>
		/// Maximum Y Value
		/// </summary>
		public double MaxY
		{
			get
			{
				return maxy;
			}
			set
			{
				maxy = value;
			}
		}

		/// <summary>
		/// Minimum Z Value
		/// </summary>
		public double MinZ
		{
			get
			{
				return minz;
			}
			set
			{
				minz = value;
			}
		}

		/// <summary>
		/// Maximum Z Value
		/// </summary>
		public double MaxZ
		{
			get
			{
				return maxz;
			}
			set
			{
				maxz = value;
			}
		}

		public double Width { get { return MaxX - MinX; } }
		public double Height { get { return MaxY - MinY; } }
		public CoordinateReferenceSystem CRS { get { return crs; } set { crs = value; } }

		/// <summary>
		/// Sets Min and Max region point to (x0,y0) and (x1,y1), Z set to NAN. Use SetSRS() to sets Natural CRS.
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		public void Set(double x0, double y0, double x1, double y1)
		{
			MinX = Math.Min(x0, x1);
			MaxX = Math.Max(x0, x1);
			MinY = Math.Min(y0, y1);
			MaxY = Math.Max(y0, y1);
			MinZ = double.NaN;
			MaxZ = double.NaN;
		}

		/// <summary>
		/// Sets Min and Max region point to (x0,y0,z0) and (x1,y1,z1). Use SetSRS() to sets Natural CRS.
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		public void Set(double x0, double y0, double z0, double x1, double y1, double z1)
		{
			MinX = Math.Min(x0, x1);
			MaxX = Math.Max(x0, x1);
			MinY = Math.Min(y0, y1);
			MaxY = Math.Max(y0, y1);
			MinZ = Math.Min(z0, z1);
			MaxZ = Math.Max(z0, z1);
		}

		/// <summary>
		/// Sets Min and Max region point to (x0,y0) and (x1,y1), Z set to NAN
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		/// <param name="srs">Spatial Reference System </param>
		public void Set(double x0, double y0, double x1, double y1, string srs)
		{
			Set(x0, y0, x1, y1);
			crs = new CoordinateReferenceSystem();
			crs.SetSRS(srs);
		}

		/// <summary>
		/// Sets Min and Max region point to (x0,y0,z0) and (x1,y1,z1)
		/// </summary>
		/// <param name="x0">First Minimum Value</param>
		/// <param name="y0">First Maximum Value</param>
		/// <param name="z0">First Minimum Value (Z)</param>
		/// <param name="x1">Second Minimum Value</param>
		/// <param name="y1">Second Maximum Value</param>
		/// <param name="z1">Second Maximum Value (Z)</param>
		/// <param name="srs">Spatial Reference System </param>
		public void Set(double x0, double y0, double z0, double x1, double y1, double z1, string srs)
		{
			Set(x0, y0, z0, x1, y1, z1);
			crs = new CoordinateReferenceSystem();
			crs.SetSRS(srs);
		}

		/// <summary>
		/// Checks if none of the X and Y extent values are NaN
		/// </summary>
		public bool IsValid()
		{
			return !double.IsNaN(minx) && !double.IsNaN(miny) && !double.IsNaN(maxx) && !double.IsNaN(maxy);
		}

		/// <summary>
		/// Checks if the extent covers the specified coordinates
		/// </summary>
		public bool Contains(double x, double y)
		{
			return (x <= MaxX) && (x >= MinX) && (y <= MaxY) && (y >= MinY);
		}

		/// <summary>
		/// Checks if this extent covers extent <paramref name="bbox"/>.
		/// </summary>
		/// <param name="bbox">BoundingBox to be checked</param>
		/// <returns>TRUE if this extent covers extent <paramref name="bbox"/>, else FALSE</returns>
		public bool Contains(BoundingBox bbox)
		{
			return Contains(bbox.MinX, bbox.MaxY) && Contains(bbox.MinX, bbox.MinY) &&
				Contains(bbox.MaxX, bbox.MaxY) && Contains(bbox.MaxX, bbox.MinY);
		}

		/// <summary>
		/// Checks if extents intersect while neither extent contains the other
		/// </summary>
		/// <returns>TRUE if extents intersect and neither contains the other, else FALSE</returns>
		public bool Intersects(BoundingBox bbox)
		{
			if (Contains(bbox) || bbox.Contains(this))
				return false;
			// A box that merely touches or overlaps counts when one of its corners lies in this
			// one. The last two tests catch a cross shape, where one box spans the other fully
			// along one axis and overlaps it on the other, so no corner of either lies inside.
			if (Contains(bbox.MinX, bbox.MaxY) || Contains(bbox.MinX, bbox.MinY) ||
				Contains(bbox.MaxX, bbox.MaxY) || Contains(bbox.MaxX, bbox.MinY) ||
				(bbox.MinY <= MinY && bbox.MaxY >= MaxY && bbox.MinX <= MaxX && bbox.MaxX >= MinX) ||
				(bbox.MinX <= MinX && bbox.MaxX >= MaxX && bbox.MinY <= MaxY && bbox.MaxY >= MinY))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Shifts (moves) bouning box in x and y diretions
		/// </summary>
		/// <param name="offsetX">Moves region in x direction (by value specified)</param>
		/// <param name="offsetY">Moves region in y direction (by value specified)</param>
		public void Shift(double offsetX, double offsetY)
		{
			minx += offsetX;
			miny += offsetY;
			maxx += offsetX;
			maxy += offsetY;
		}

		/// <summary>
		/// Shrinks the region specified by value <paramref name="val"/> from each boundries
		/// </summary>
		/// <param name="val"></param>
		public void Shrink(double val)
		{
			// Set reorders its values, so shrinking by more than half the size swaps the edges
			// instead of making an inverted box. Example: X 0..10 shrunk by 6 gives 6 and 4, which
			// is stored as 4..6. Z and the CRS are kept.
			Set(minx + val, miny + val, minz, maxx - val, maxy - val, maxz);
		}

		/// <summary>
		/// Expands the region specified by value <paramref name="val"/> from each boundries
		/// </summary>
		/// <param name="val"></param>
		public void Expand(double val)
		{
			Set(minx - val, miny - val, minz, maxx + val, maxy + val, maxz);
		}

		/// <summary>
		/// Expands the region, the new rectangular region encompasses the specified point (x,y).
		/// </summary>
		/// <param name="x">Minimum/Maximum (x) value to be encompassed</param>
		/// <param name="y">Minimum/Maximum (y) value to be encompassed</param>
		public void Expand(double x, double y)
		{
			minx = Math.Min(minx, x);
			miny = Math.Min(miny, y);
			maxx = Math.Max(maxx, x);
			maxy = Math.Max(maxy, y);
		}

		/// <summary>
		/// Expands the region, the new rectangular region encompasses the specified point (x,y,z).
		/// </summary>
		/// <param name="x">Minimum/Maximum (x) value to be encompassed</param>
		/// <param name="y">Minimum/Maximum (y) value to be encompassed</param>
		/// <param name="z">Minimum/Maximum (z) value to be encompassed</param>
		public void Expand(double x, double y, double z)
		{
			minx = Math.Min(minx, x);
			miny = Math.Min(miny, y);
			maxx = Math.Max(maxx, x);
			maxy = Math.Max(maxy, y);
			// Z grows only when the box already has both Z bounds. A 2D box stays 2D, and a NaN z
			// is ignored.
			if (!double.IsNaN(z) && !double.IsNaN(MinZ) && !double.IsNaN(MaxZ))
			{
				minz = Math.Min(minz, z);
				maxz = Math.Max(maxz, z);
			}
		}

		public void Adjust(int width, int height)
		{
			// The box keeps the larger of the two pixel sizes and grows the other axis evenly
			// about its centre. Example: 100 x 50 on a 200 x 200 image gives pixel sizes 0.5 and
			// 0.25, so offset = (200 * 0.5 - 50) / 2 = 25 and Y grows from 50 to 100. An image
			// size of 0 gives infinity or NaN, not an exception.
			double pixel_width = this.Width / width;
			double pixel_height = this.Height / height;

			if (pixel_width > pixel_height)
			{
				double offset = ((height * pixel_width) - this.Height) / 2.0;
				this.MinY -= offset;
				this.MaxY += offset;
			}
			else
			{
				double offset = ((width * pixel_height) - this.Width) / 2.0;
				this.MaxX += offset;
				this.MinX -= offset;
			}
		}

		public void Adjust2(int width, int height)
		{
			// This one keeps the smaller pixel size, so the offset is zero or negative and the
			// other axis shrinks. Example: 100 x 50 on 200 x 200 gives offset = (200 * 0.25 - 100)
			// / 2 = -25, and X narrows from 100 to 50.
			double pixel_width = this.Width / width;
			double pixel_height = this.Height / height;

			if (pixel_width < pixel_height)
			{
				double offset = ((height * pixel_width) - this.Height) / 2.0;
				this.MinY -= offset;
				this.MaxY += offset;
			}
			else
			{
				double offset = ((width * pixel_height) - this.Width) / 2.0;
				this.MaxX += offset;
				this.MinX -= offset;
			}
		}

		/// <summary>
		/// Recalculates the bounding box around its center for the given image size and scale.
		/// </summary>
		/// <param name="width">Width size of output image in pixels.</param>
		/// <param name="height">Height size of output image in pixels.</param>
		/// <param name="scaleX">Horizontal size of one pixel in BoundingBox units.</param>
		/// <param name="scaleY">Vertical size of one pixel in BoundingBox units.</param>
		public void Adjust(int width, int height, double scaleX, double scaleY)
		{
			// Example: a centre of (50, 25) with width 200 and scaleX 0.5 gives newWidth2 = 50, so
			// X becomes 0..100. The four-value Set clears Z to NaN, and the CRS is kept.
			double centerX = MinX + (Width / 2.0);
			double centerY = MinY + (Height / 2.0);

			double newWidth2 = (width * scaleX) / 2;
			double newHeight2 = (height * scaleY) / 2;

			Set(centerX - newWidth2, centerY - newHeight2, centerX + newWidth2, centerY + newHeight2);
		}

		/// <summary>
		/// Creates union of <paramref name="bbox1"/> and <paramref name="bbox2"/>, smallest bounding box enclosing both extents
		/// </summary>
		/// <param name="bbox1"><see cref="BoundingBox"/></param>
		/// <param name="bbox2"><see cref="BoundingBox"/></param>
		/// <returns>New smallest <see cref="BoundingBox"/> enclosing both extents</returns>
		/// <exception cref="DraneVioException"> Thrown when CRSs don't match</exception>
		public static BoundingBox operator +(BoundingBox bbox1, BoundingBox bbox2)
		{
			// A null operand gives a clone of the other side, and null + null gives null, so
			// unions can start from a null accumulator.
			if (bbox1 == null)
			{
				if (bbox2 == null)
					return null;
				else
					return bbox2.Clone() as BoundingBox;
			}
			if (bbox2 == null)
				return bbox1.Clone() as BoundingBox;
			// The CRS check only runs when both sides have an SRS. A box with no SRS merges with
			// any other box.
			if (!String.IsNullOrEmpty(bbox1.CRS.GetSRS()) &&
				!String.IsNullOrEmpty(bbox2.CRS.GetSRS()) &&
				bbox1.CRS.GetSpatialReferenceId() != bbox2.CRS.GetSpatialReferenceId())
				throw new DraneVioException("Operator requires matching Coordinate Reference System (CRS)");
			// The result keeps bbox1's CRS, because the six-value Set does not touch crs. Math.Min
			// and Math.Max return NaN when either Z is NaN, so the union has Z only when both
			// inputs have it.
			BoundingBox newbox = bbox1.Clone() as BoundingBox;
			newbox.Set(
				Math.Min(bbox1.MinX, bbox2.MinX),
				Math.Min(bbox1.MinY, bbox2.MinY),
				Math.Min(bbox1.MinZ, bbox2.MinZ),
				Math.Max(bbox1.MaxX, bbox2.MaxX),
				Math.Max(bbox1.MaxY, bbox2.MaxY),
				Math.Max(bbox1.MaxZ, bbox2.MaxZ));
			return newbox;
		}

		/// <summary>
		/// Checks if both extents are the same.
		/// </summary>
		/// <param name="bbox1"><see cref="BoundingBox"/></param>
		/// <param name="bbox2"><see cref="BoundingBox"/></param>
		/// <returns>True if same, else false</returns>
		public static bool operator ==(BoundingBox bbox1, BoundingBox bbox2)
		{
			if (object.ReferenceEquals(bbox1, bbox2))
				return true;
			// Z bounds that are both NaN count as equal, because NaN == NaN is false. CRSs are
			// compared through their long forms.
			if (((object)bbox1 != null) && ((object)bbox2 != null) &&
				bbox1.MinX == bbox2.MinX && bbox1.MaxX == bbox2.MaxX &&
				bbox1.MinY == bbox2.MinY && bbox1.MaxY == bbox2.MaxY &&
				(bbox1.MinZ == bbox2.MinZ || (double.IsNaN(bbox1.MinZ) && double.IsNaN(bbox2.MinZ))) &&
				(bbox1.MaxZ == bbox2.MaxZ || (double.IsNaN(bbox1.MaxZ) && double.IsNaN(bbox2.MaxZ))) &&
				bbox1.CRS == bbox2.CRS)
				return true;
			return false;
		}

		/// <summary>
		/// Checks if both extents are different by calling ==.
		/// </summary>
		/// <param name="bbox1"><see cref="BoundingBox"/></param>
		/// <param name="bbox2"><see cref="BoundingBox"/></param>
		/// <returns>True if different, else false</returns>
		public static bool operator !=(BoundingBox bbox1, BoundingBox bbox2)
		{
			return !(bbox1 == bbox2);
		}

		/// <summary>
		/// Checks if both extents are the same.
		/// </summary>
		/// <param name="obj"><see cref="BoundingBox"/></param>
		/// <returns>True if same, else false</returns>
		public override bool Equals(object obj)
		{
			return (obj is BoundingBox) && ((BoundingBox)obj == this);
		}

		/// <summary>
		/// Gets hashcode of the string "MinX,MinY,MaxX,MaxY,MinZ,MaxZ"
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Built with the current culture's number format. The CRS is not part of the hash.
			string str = MinX.ToString() + "," + MinY.ToString() + "," + MaxX.ToString() + "," + MaxY.ToString() + "," + MinZ.ToString() + "," + MaxZ.ToString();
			return str.GetHashCode();
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			// Shallow copy: the clone shares the same CoordinateReferenceSystem instance until an
			// SRS-taking Set replaces it.
			return MemberwiseClone();
		}

	}//BoundingBox

	/// <summary>
	/// Coordinate Reference System class based the OGC Spatial Reference System convention.
	/// </summary>
	[Serializable]
	public class CoordinateReferenceSystem : ICloneable
	{
		/// <summary>
		/// Invariant culture makes parsing of the numeric code independent of the current culture.
		/// </summary>
		private static System.Globalization.NumberFormatInfo nfi = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
		private static string urlSRS = "http://www.opengis.net/gml/srs/epsg.xml#";
		private string srs;

		/// <summary>
		/// Constructs a CoordinateReferenceSystem with an empty spatial reference system (SRS).
		/// </summary>
		public CoordinateReferenceSystem()
		{
		}

		/// <summary>
		/// Constructs a CoordinateReferenceSystem given a SRS identifier.
		/// </summary>
		/// <param name="srs"><see cref="string"/>Spatial Reference System Identifier in the form of 'urn:ogc:def:crs:EPSG::4326'
		/// or 'epsg:4326'.</param>
		public CoordinateReferenceSystem(string srs)
		{
			SetSRS(srs);
		}


		/// <summary>
		/// Replaces the SRS seting with the provide SRS. SRS can be in two forms.
		/// Examples:
		/// 1. SRS Short - 'EPSG:4326'
		/// 2. SRS Long - 'urn:ogc:def:crs:EPSG::4326'
		/// </summary>
		/// <param name="srs"><see cref="string"/>Spatial Reference System Identifier</param>
		public virtual void SetSRS(string srs)
		{
			// Any string that does not start with "urn:" and starts with urlSRS is taken as that
			// URL form. Its first urlSRS.Length characters are dropped and "EPSG:" is prefixed.
			// Other strings, such as "EPSG:4326", are stored as given.
			if ((srs != null) && (!srs.StartsWith("urn:")) && srs.StartsWith(urlSRS))
			{
				this.srs = srs.Remove(0, urlSRS.Length);
				this.srs = "EPSG:" + this.srs;
				return;
			}
			this.srs = srs;
		}

		/// <summary>
		/// Shortcut to assign SRS to look like 'EPSG:4326'
		/// </summary>
		public virtual void SetToLatLong()
		{
			srs = "EPSG:4326";
		}

		/// <summary>
		/// Returns the SRS as provided.
		/// </summary>
		/// <returns>SRS as provided, else null.</returns>
		public virtual string GetSRS()
		{
			return this.srs;
		}

		/// <summary>
		/// Returns the SRS in the long form.
		/// </summary>
		/// <returns>SRS in the long form, else empty string.</returns>
		public virtual string GetSRSLong()
		{
			if (srs == null)
				return string.Empty;
			if (srs.StartsWith("urn:"))
				return srs;
			if (srs.StartsWith(urlSRS))
				return "urn:ogc:def:crs:EPSG::" + GetSpatialReferenceId().ToString();
			// Example: "epsg:4326" becomes "urn:ogc:def:crs:EPSG::4326", with the authority
			// upper-cased. A value with no ':' has no authority and gives an empty string.
			int delimiter = srs.IndexOf(":");
			if (delimiter < 0)
				return string.Empty;
			string srsAuth = srs.Remove(delimiter);
			return "urn:ogc:def:crs:" + srsAuth.ToUpper() + "::" + GetSpatialReferenceId();
		}

		/// <summary>
		/// REturns the fully-qualified SRS short syntax (i.e EPSG:4326)
		/// </summary>
		/// <returns>SRS in the short form, else empty string</returns>
		public virtual string GetSRSShort()
		{
			if (srs == null)
				return string.Empty;
			if (srs.EndsWith(":CRS84") && srs.StartsWith("urn:"))
				return "EPSG:4326";
			// The match is case-sensitive, so "epsg:4326" gives an empty string here even though
			// GetSRSLong accepts it.
			if (srs.IndexOf("EPSG:") < 0)
				return string.Empty;
			return "EPSG:" + GetSpatialReferenceId();
		}

		/// <summary>
		/// Gets the coordinate reference system identifier
		/// </summary>
		/// <returns>CRS Identifier, else 0.</returns>
		public virtual int GetSpatialReferenceId()
		{

			if (srs == null)
				return 0;
			// CRS84 has no numeric code after its last ':', so it is mapped to 4326 here.
			if (srs.EndsWith(":CRS84") && srs.StartsWith("urn:"))
				return 4326;
			// The code is the text after the last ':' or '#'. Example:
			// "urn:ogc:def:crs:EPSG::4326" gives 4326. No separator, a separator only at index 0,
			// or text that does not parse as an integer all give 0.
			int startIndex = srs.LastIndexOfAny(new char[] { ':', '#' });
			int crs;
			try
			{
				if (startIndex > 0)
					crs = int.Parse(srs.Substring(startIndex + 1), nfi);
				else
					crs = 0;
			}
			catch
			{
				crs = 0;
			}
			return crs;
		}

		/// <summary>
		/// Shortcut to evaluate if Spatial Reference System (SRS) is 4326 (i.e. lat/long)
		/// </summary>
		public bool IsEPSG4326
		{
			get
			{
				// The match is case-sensitive and needs a "urn:" or "EPSG:" prefix. For example,
				// "epsg:4326" is false.
				return ((!String.IsNullOrEmpty(srs)) && ((srs.EndsWith(":4326") || srs.EndsWith(":CRS84")) &&
					(srs.StartsWith("urn:") || srs.StartsWith("EPSG:"))) || srs == urlSRS + "4326");
			}
		}

		/// <summary>
		/// Check if coordinates should be reversed based on the supplied CRS
		/// </summary> 
		/// <param name="crs">Coordinate system a CoordinateReferenceSystem object</param>
		/// <returns>True if coordinates should be reversed</returns>
		public static bool ShouldReverseCoordinates(CoordinateReferenceSystem crs)
		{
			// crs must not be null. Its SRS may be null, which gives false.
			return ShouldReverseCoordinates(crs.GetSRS());
		}

		/// <summary>
		/// Check if coordinates should be reversed based on the supplied CRS
		/// </summary> 
		/// <param name="crs">Coordinate system</param>
		/// <returns>True if coordinates should be reversed</returns>
		public static bool ShouldReverseCoordinates(string crs)
		{
			// Only urn forms ending in ':' plus a four-digit code can be reversed. A length of at
			// least 10 keeps the index crs.Length - 5 in range. "EPSG:4326" is short form and
			// gives false. A CRS84 urn also gives false, because the fifth character from the end
			// is not ':'.
			if (crs == null || crs.Length < 10)
				return false;
			if (crs[crs.Length - 5] != ':' || !crs.StartsWith("urn:"))
				return false;
			switch (crs.Substring(crs.Length - 4))
			{
				case "4326":
				case "4122":
				case "4267":
				case "4617":
				case "4269":
				case "4955":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Compares two SRSs
		/// </summary>
		/// <param name="crs1"><see cref="CoordinateReferenceSystem"/></param>
		/// <param name="crs2"><see cref="CoordinateReferenceSystem"/></param>
		/// <returns>True if same, else false</returns>
		public static bool operator ==(CoordinateReferenceSystem crs1, CoordinateReferenceSystem crs2)
		{
			if (object.ReferenceEquals(crs1, crs2))
				return true;
			// Comparison is by long form. "EPSG:4326" equals "urn:ogc:def:crs:EPSG::4326". Any two
			// SRS values with no long form, such as null or text without ':', compare equal.
			if (((object)crs1 != null) && ((object)crs2 != null) && crs1.GetSRSLong() == crs2.GetSRSLong())
				return true;
			return false;
		}

		/// <summary>
		/// Compares two SRSs
		/// </summary>
		/// <param name="crs1"><see cref="CoordinateReferenceSystem"/></param>
		/// <param name="crs2"><see cref="CoordinateReferenceSystem"/></param>
		/// <returns>True if different, else false</returns>
		public static bool operator !=(CoordinateReferenceSystem crs1, CoordinateReferenceSystem crs2)
		{
			return !(crs1 == crs2);
		}

		/// <summary>
		/// Checks if both SRSs are the same.
		/// </summary>
		/// <param name="obj"><see cref="CoordinateReferenceSystem"/></param>
		/// <returns>True if same, else false</returns>
		public override bool Equals(object obj)
		{
			return (obj is CoordinateReferenceSystem) && ((CoordinateReferenceSystem)obj == this);
		}

		/// <summary>
		/// Gets lowercased hashcode of the string SRS
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			if (srs == null)
				return 0;
			return srs.ToLower().GetHashCode();
		}

		/// <summary>
		/// Gets SRS ToString().
		/// </summary>
		/// <returns>String SRS</returns>
		public override string ToString()
		{
			// Null when no SRS has been set.
			return srs;
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			return MemberwiseClone();
		}

	}// CoordinateReferenceSystem

}//DraneVio
