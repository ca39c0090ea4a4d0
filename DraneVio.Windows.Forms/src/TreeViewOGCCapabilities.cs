using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DraneVio.Content.OGC;
using DraneVio.Content;
using DraneVio.Content.OGC.Capabilities;
using System.Net;
using System.IO;
using System.ComponentModel.Design;
using DraneVio.Drawing;

namespace DraneVio.Windows.Forms
{
    /// <summary>
    /// Represents a tree-view containing OGC capabilities.
    /// </summary>
    [ToolboxBitmap(typeof(TreeViewOGCCapabilities), "Resources.TreeViewOGCCapabilities.bmp")]
    public class TreeViewOGCCapabilities: TreeView
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="TreeViewOGCCapabilities"/> class.
		/// </summary>
        public TreeViewOGCCapabilities()
        {
        }

		private HandlerOGCCapabilities handler;

		/// <summary>
		/// Gets the handler object.
		/// </summary>
		/// <value>Instance of <see cref="HandlerOGCCapabilities"/>.</value>
		[Browsable(false)]
		public HandlerOGCCapabilities Handler
		{
			get { return handler; }
		}

		#region Events

		/// <summary>
		/// Occurs when <see cref="GetCapabilities()"/> operation will complete.
		/// </summary>
		[Category("(DraneVio)")]
		public event EventHandler OperationDone;
		/// <summary>
		/// Ocuurs when communication progress changes.
		/// </summary>
		[Category("(DraneVio)")]
		public event ProgressChangedEventHandler OperationProgressChanged;

		/// <summary>
		/// Raises the <see cref="TreeViewOGCCapabilities.OperationDone"/> event.
		/// </summary>
		/// <param name="e">If the operation completed synchronously.</param>
		protected virtual void OnOperationDone(EventArgs e)
		{
			if (OperationDone != null)
			{
				// Invoke marshals the event onto the UI thread, because the handler may raise it
				// from a worker thread. Invoke needs a created window handle.
				Invoke(new EventHandler(OperationDone), new object[]{this, e});
			}
		}

		/// <summary>
		/// Raises the <see cref="TreeViewOGCCapabilities.OperationProgressChanged"/> event.
		/// </summary>
		/// <param name="e">Event handler.</param>
		protected virtual void OnOperationProgressChanged(ProgressChangedEventArgs e)
		{
			if (OperationProgressChanged != null)
			{
				Invoke(new ProgressChangedEventHandler(OperationProgressChanged), new object[]{this, e});
			}
		}
		#endregion
		#region Properties

		[NonSerialized]
		ICredentials credentials;
		/// <summary>
		/// Gets or sets the credentials used to communicate with the web service.
		/// </summary>
		/// <value>Instance of <see cref="ICredentials"/>.</value>
		[Browsable(false)]
		public virtual ICredentials Credentials
		{
			get { return credentials; }
			set { credentials = value; }
		}

		[NonSerialized]
		IWebProxy proxy;
		/// <summary>
		/// Gets or sets the proxy used to communicate with the web service.
		/// </summary>
		/// <value>Instance of <see cref="IWebProxy"/>.</value>
		[Browsable(false)]
		public virtual IWebProxy Proxy
		{
			get { return proxy; }
			set { proxy = value; }
		}

		[NonSerialized]
		Uri address;
		/// <summary>
		/// Gets or sets URL where OGC service is located with server parameters (e.g.www.someaddress.net/someservice.aspx).
		/// </summary>
		/// <value>Server address.</value>
		[Category("(DraneVio)")]
		[Description("Url address of the web service")]
		public virtual string URL
		{
			get
			{
				if(address == null)
				{
					return "";
				}
				return address.AbsoluteUri;
			}
			set
			{
				if (value == null || value == "")
				{
					address = null;
					return;
				}
				// A non-empty string that is not a valid absolute URI makes the Uri constructor
				// throw. Null or empty clears the address.
				address = new Uri(value);
			}
		}

		private OGCServiceTypes serviceType = OGCServiceTypes.WMS;
		/// <summary>
		/// Gets or sets a web service type.
		/// </summary>
		/// <value>One of the <see cref="OGCServiceTypes"/>.</value>
		[DefaultValue(OGCServiceTypes.WMS)]
		[Category("(DraneVio)")]
		[Description("Web service type type to get Capabilities from.")]
		[RefreshProperties(RefreshProperties.All)]
		public virtual OGCServiceTypes ServiceType
		{
			get { return serviceType; }
			set
			{
				serviceType = value;
				// The default version changes only in the designer. At run time, setting
				// ServiceType leaves Version as it is, so the caller must keep the two consistent.
				if (DesignMode)
				{
					if (serviceType == OGCServiceTypes.WMS)
					{
						version = "1.1.1";
					}
					else if (serviceType == OGCServiceTypes.WFS)
					{
						version = "1.1.0";
					}
				}

			}
		}

		private string version = "1.1.1";
		/// <summary>
		/// Gets or sets a service version.
		/// </summary>
		/// <value>Version number e.g. &quot;1.1.1&quot;.</value>
		[DefaultValue("1.1.1")]
		[Category("(DraneVio)")]
		[Description("Web service version.")]
		public virtual string Version
		{
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is busy trying to receive capabilities or convert them in data.
		/// </summary>
		/// <value><c>true</c> if this instance is busy trying to receive capabilities or convert them in data; otherwise, <c>false</c>.</value>
		[Browsable(false)]
        public virtual bool IsWorking
        {
            get
            {
                if (handler == null)
                {
                    return false;
                }
                return TestState.IsWorking(handler.State);
            }
        }

		/// <summary>
		/// Gets a value indicating whether the operation returned an error.
		/// </summary>
		/// <value><c>true</c> if this instance has an error; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public virtual bool IsError
		{
			get
			{
				if(handler == null)
				{
					return false;
				}
				return TestState.IsError(handler.State);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to get Capabilities.
		/// </summary>
		/// <value><c>true</c> if get Capabilities now; otherwise, <c>false</c>. Defaults to false.</value>
		[Category("(DraneVio)")]
		[Description("Instruct the designer to get the capabilities while in designer mode.")]
		[DefaultValue(false)]
		[DesignOnly(true)]
		[ParenthesizePropertyName(true)]
		public virtual bool UpdateNow
		{
			// Always reads as false, so the designer shows it as a one-shot action. Setting it to
			// true starts a capabilities request.
			get { return false; }
			set
			{
				if (value == true)
				{
					GetCapabilities();
				}
			}
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Gets the progress.
		/// </summary>
		/// <param name="outOf">Maximum number which makes 100%.</param>
		/// <returns>The progress in a number between 0 and _outOf_.</returns>
		public virtual int GetProgress(int outOf)
		{
			if(handler == null)
			{
				return 0;
			}
			return handler.GetProgress(outOf);
		}

		/// <overloads>
		/// Gets the Capabilities of server set in the object proporties.
		/// </overloads>
		/// <summary>
		/// Gets the Capabilities of server set in the object properties.
		/// </summary>
		/// <remarks>
		/// If the address is not set (value from URL property) cleans the tree and returns.
		/// </remarks>
		public virtual void GetCapabilities()
		{
			// Without an address the tree is cleared and no request is made, so OperationDone is
			// not raised on this path.
			if(address == null)
			{
				Nodes.Clear();
				return;
			}

			SourceOGCCapabilities source = new SourceOGCCapabilities();
			source.Address = address;
			source.Version = version;
			source.ServiceType = serviceType;
			source.Credentials = credentials;
			source.Proxy = proxy;

			GetCapabilities(source);
		}
	
		/// <summary>
		/// Gets the Capabilities from server specified.
		/// </summary>
		/// <param name="source">SourceOGCCapabilities.</param>
		public virtual void GetCapabilities(SourceOGCCapabilities source)
		{
			// One handler is reused across requests, so event subscriptions are made only once.
			// Any running request is aborted before the new source is set.
			if(handler == null)
			{
				handler = new HandlerOGCCapabilities(source);
				handler.OperationDone += handler_OperationDone;
				handler.ProgressChanged += handler_ProgressChanged;
			}
			else
			{
				handler.Abort();
				handler.Source = source;
			}
			handler.Synchronous = false;
			handler.GetCapabilities();
		}

		/// <summary>
		/// Gets the Capabilities from a file.
		/// </summary>
		/// <param name="filename">Name of the file to read capabilities from.</param>
		public virtual void GetCapabilities(string filename)
		{
			// This stops any earlier handler and replaces it with a new one that has the same
			// event subscriptions. The file is read synchronously and the tree is then
			// filled directly.
			if(handler != null)
			{
				handler.Abort();
				handler.OperationDone -= handler_OperationDone;
				handler.ProgressChanged -= handler_ProgressChanged;
			}
			handler = new HandlerOGCCapabilities();
			handler.OperationDone += handler_OperationDone;
			handler.ProgressChanged += handler_ProgressChanged;
			using(Stream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
			handler.GetCapabilities(file);
			handler_OperationDone(null, EventArgs.Empty);
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Fills the tree with the loaded data. Callled after parsing is complete.
		/// </summary>
		protected virtual void FillTreeWithData()
		{
			if(handler == null)
			{
				return;
			}

			// In the designer an error is shown as an exception that includes the last two logged
			// messages. Each message is fetched separately, so having fewer than two in the log
			// does not stop the exception from being thrown.
			if(IsError && DesignMode)
			{
				string msg = "";
				try
				{
					msg += "\n\n" + MessagesLog.GetMessage(MessagesLog.Count - 2);
				}
				catch {}
				try
				{
					msg += "\n\n" + MessagesLog.GetMessage(MessagesLog.Count - 1);
				}
				catch {}

				throw new DraneVioException("DraneVio.Controls.TreeViewOGCCapabilities: Service returned an error" + msg);
			}

			try
			{
				Cursor = Cursors.WaitCursor;
				BeginUpdate();
				Nodes.Clear();

				List<LayerItem> layerslist = ((DataOGCCapabilities)handler.Data).LayerItems;
				// The array is indexed by layer Id, so this assumes the Ids run from 0 to Count-1
				// and are unique. Any other Id throws, and the catch below then leaves a partly
				// filled tree.
				TreeNode[] nodes = new TreeNode[layerslist.Count];

				foreach(LayerItem layer in layerslist)
				{
					TreeNode t = new TreeNode();
					nodes[layer.Id] = t;
					t.Tag = layer;
					if(layer.Title == null)
					{
						t.Text = layer.Name;
					}
					else
					{
						t.Text = layer.Title;
					}
				}

				// create hierarchy of nodes
				for(int i = 0; i < nodes.Length; i++)
				{
					if(((LayerItem)nodes[i].Tag).Parent != null)
					{
						// A child is attached to its parent's node by the parent's Id. The
						// parent's node already exists, because every node was created in the loop
						// above.
						nodes[((LayerItem)nodes[i].Tag).Parent.Id].Nodes.Add(nodes[i]);
					}
					else
					{
						Nodes.Add(nodes[i]);
					}
				}
				// top node
				if(Nodes.Count > 0)
				{
					ExpandAll();
					Nodes[0].EnsureVisible();
				}
			}
			catch {}
			finally
			{
				EndUpdate();
				Cursor = Cursors.Default;
				// Raised on every path through the try, including when filling fails, so listeners
				// always learn that the operation has finished.
				OnOperationDone(EventArgs.Empty);
			}
		}

		#endregion
		#region Handler event handlers

		private delegate void DelegateFillTree();

		/// <summary>
		/// Handles the HandlerOGCCapabilities.OperationDone event.
		/// </summary>
		/// <param name="sender">HandlerOGCCapabilities.</param>
		/// <param name="e">EventArgs.</param>
		private void handler_OperationDone(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new EventHandler(handler_OperationDone), new object[] { this, e });
				return;
			}

			// Events that arrive after the window handle is gone are ignored, so the tree is not
			// filled without a window.
			if (Handle == IntPtr.Zero)
				return;

			FillTreeWithData();
		}

		/// <summary>
		/// Handles the HandlerOGCCapabilities.ProgressChanged event.
		/// </summary>
		/// <param name="sender">HandlerOGCCapabilities.</param>
		/// <param name="e">ProgressChangedEventArgs.</param>
		private void handler_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new ProgressChangedEventHandler(handler_ProgressChanged), new object[] { this, e });
				return;
			}

			if (Handle == IntPtr.Zero)
				return;

			int progressMax = 0;
			IStateTrackable track = handler;
			if(track != null)
			{
				// The progress from the event itself is ignored. It is recomputed from the handler
				// on a 0–100 scale before being passed on.
				progressMax = track.GetProgress(100);
			}
			ProgressChangedEventArgs e2 = new ProgressChangedEventArgs(progressMax, null);
			OnOperationProgressChanged(e2);
		}
		#endregion

		/// <summary>
		/// Releases only unmanaged resources used by the <see cref="DraneVio.Windows.Forms.TreeViewOGCCapabilities"/> instance then calls base.Dispose.
		/// </summary>
		/// <param name="disposing">It's value and documentation shuld be always provided by the compiler.</param>
		protected override void Dispose(bool disposing)
		{
			// Any request still running is aborted so it cannot report back to a disposed control.
			if(handler != null)
			{
				handler.Abort();
			}
			base.Dispose(disposing);
		}
    }
}
