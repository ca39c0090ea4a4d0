/*
 * Holds static values shared by every FormAddLayer instance: invariant number formatting, file
 * locations, a random generator and a default preview extent. Per-user files sit in a roaming
 * application data folder, while a default services file is read from beside the executing
 * assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using DraneVio;
using DraneVio.Data;
using DraneVio.Content;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.WMS;
using DraneVio.Content.OGC.WFS;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.ESRI;
using DraneVio.Content.MapInfo;
using DraneVio.Content.Microsoft;
using DraneVio.Content.Autodesk;
using DraneVio.Content.OpenStreet;
using DraneVio.Content.Yahoo;
using DraneVio.Content.GoogleEarth;
using DraneVio.Windows.Forms;
using Gaia.ExtenderHelper;

namespace Gaia
{
	/// <summary>
	/// Represents the form that creates new layers based on loaded services.
	/// </summary>
	public partial class FormAddLayer : Form
	{
		/// <summary>
		/// The invariant culture keeps decimal points as periods whatever the user's locale, so
		/// numbers written to or read from service text stay consistent.
		/// </summary>
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

		// Per-user folder under the roaming application data folder.	
		private static readonly string userApplicationDir = 
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			"Northwind Labs", "Gaia 3");
		private static readonly string filesFilename =
			Path.Combine(userApplicationDir, "files.xml");

		// Services configuration.
		private static readonly string defaultApplicationDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		/// <summary>
		/// Located in the folder of the running assembly, so it moves with the installation.
		/// </summary>
		private static readonly string defaultServicesFilename = Path.Combine(defaultApplicationDir, "services.xml");
		/// <summary>
		/// Internal, so other classes in this assembly can reach the per-user services path.
		/// </summary>
		internal static readonly string ogcServicesFilename = Path.Combine(userApplicationDir, "services.xml");
		
		// For random file names (local images).
		private static Random rand = new Random();

		#region Variable Declaration
		/// <summary>
		/// The coordinates are in EPSG:4326, the WGS 84 longitude/latitude system.
		/// </summary>
		private static BoundingBox defaultPreviewBBox = new BoundingBox(-71.7, 41d, -69.7, 43d, "EPSG:4326");
		#endregion
	}
}
