/*
 * Immutable EventArgs payloads used by the event hubs: a point, a bounding box with a spatial
 * reference string, a file name with an optional title, and an untyped object. Each class sets its
 * readonly fields once in its constructor and exposes them only through getters.
 */
using System;

namespace Gaia.ExtenderHelper
{
	public class PositionEventArgs : EventArgs
	{
		private readonly double x;
		public double X
		{
			get { return x; }
		}

		private readonly double y;
		public double Y
		{
			get { return y; }
		}

		public PositionEventArgs(double x, double y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public class BBoxEventArgs : EventArgs
	{
		private readonly double x0;
		public double X0
		{
			get { return x0; }
		}

		private readonly double y0;
		public double Y0
		{
			get { return y0; }
		}
		
		private readonly double x1;
		public double X1
		{
			get { return x1; }
		}
		
		private readonly double y1;
		public double Y1
		{
			get { return y1; }
		}

		private readonly string srs;
		public string SRS
		{
			get { return srs; }
		}

		/// <summary>
		/// Corners and SRS are stored exactly as given; nothing orders X0 against X1 or Y0 against
		/// Y1, or rejects a null SRS.
		/// </summary>
		public BBoxEventArgs(double x0, double y0, double x1, double y1, string srs)
		{
			this.x0 = x0;
			this.y0 = y0;
			this.x1 = x1;
			this.y1 = y1;
			this.srs = srs;
		}
	}

	public class FileNameEventArgs : EventArgs
	{
		private readonly string filename;
		public string Filename
		{
			get { return filename; }
		}

		private readonly string title;
		public string Title
		{
			get { return title; }
		}

		/// <summary>
		/// With this constructor Title stays null, so readers of Title must handle that.
		/// </summary>
		public FileNameEventArgs(string filename)
		{
			this.filename = filename;
		}

		public FileNameEventArgs(string filename, string title)
		{
			this.filename = filename;
			this.title = title;
		}
	}

	public class ObjectEventArgs : EventArgs
	{
		/// <summary>
		/// Kept as a plain object, so handlers must cast it to whatever type they expect.
		/// </summary>
		private readonly object o;
		public object Object
		{
			get { return o; }
		}

		public ObjectEventArgs(object o)
		{
			this.o = o;
		}
	}
}
