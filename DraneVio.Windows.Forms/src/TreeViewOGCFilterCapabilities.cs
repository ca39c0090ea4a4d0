/*
 * Shows, as a tree, which filter operations an OGC web service supports. The parameterless
 * GetCapabilities builds a SourceOGCCapabilities from URL, Version, ServiceType, Credentials and
 * Proxy; the other request overload takes a source from the caller. Either one starts an
 * asynchronous HandlerOGCCapabilities and keeps it in the handler field. The handler's completion
 * and progress callbacks are moved onto the control's UI thread. On completion, the handler's Data
 * goes to FillTreeWithData, which rebuilds the nodes from its Filtering section and then raises
 * OperationDone. IsWorking, IsError, GetProgress and Dispose all read or act on that one stored
 * handler, so they reflect only the most recent request.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Net;

using DraneVio;
using DraneVio.Content;
using DraneVio.Drawing;
using DraneVio.Content.OGC.Capabilities.Filtering;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.WMS;

namespace DraneVio.Windows.Forms
{		
	/// <summary>
	/// A TreeView useful to show OGC filter capabilities.
	/// </summary>
	/// <include file="..\DraneVio.Documentation.XML" path="//Info/ControlInfo"/>
	[ToolboxBitmap (typeof (TreeViewOGCFilterCapabilities), "Resources.TreeViewOGCFilterCapabilities.bmp")]
	public class TreeViewOGCFilterCapabilities : System.Windows.Forms.TreeView 
	{
		//Fields
		private HandlerOGCCapabilities handler;
		/// <summary>
		/// Delegate lists behind the custom add and remove accessors of OperationDone and
		/// OperationProgressChanged; each stays null while nobody is subscribed.
		/// </summary>
		private EventHandler fevOperationDone;
		private ProgressChangedEventHandler fevOperationProgress;
		/// <summary>
		/// Request settings that the parameterless GetCapabilities copies into a new source; the
		/// overload that takes a source ignores them.
		/// </summary>
		private ICredentials credentials;
		private IWebProxy proxy;
		private Uri address;
		/// <summary>
		/// The defaults pair WMS with version 1.1.1, which matches the DefaultValue attributes on
		/// ServiceType and Version.
		/// </summary>
		private OGCServiceTypes serviceType = OGCServiceTypes.WMS;
		private string version = "1.1.1";

		//Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public TreeViewOGCFilterCapabilities() : base()
		{	
		}

		/// <summary>
		/// The handler used to get the capabilities. (DataOGCCapabilities is in Data property)
		/// </summary>
		[Browsable (false)]
		public HandlerOGCCapabilities Handler
		{
			get {return this.handler;}
		}

		//Methods & Functions
		/// <summary>
		///  Occurs when an operation has responded.
		/// </summary>
		[Category ("(DraneVio)")]
		public event EventHandler OperationDone
		{
			add {this.fevOperationDone = (EventHandler) System.Delegate.Combine (this.fevOperationDone, value);}
			remove {this.fevOperationDone = (EventHandler) System.Delegate.Remove (this.fevOperationDone, value);}
		}
		/// <summary>
		/// Raises the OperationDone event.
		/// </summary>
		protected virtual void OnOperationDone (EventArgs e)
		{
			// Invoke runs the subscribers synchronously on the thread that owns the control's
			// handle, so they may touch other controls directly.
			if (this.fevOperationDone != null)
				this.Invoke (new EventHandler (this.fevOperationDone), new object[] {this, e});
		}
		/// <summary>
		///  Occurs when an operation report progress.
		/// </summary>
		[Category ("(DraneVio)")]
		public event ProgressChangedEventHandler OperationProgressChanged
		{
			add {this.fevOperationProgress = (ProgressChangedEventHandler) System.Delegate.Combine (this.fevOperationProgress, value);}
			remove {this.fevOperationProgress = (ProgressChangedEventHandler) System.Delegate.Remove (this.fevOperationProgress, value);}
		}
		/// <summary>
		/// Raises the OperationProgressChanged event.
		/// </summary>
		protected virtual void OnOperationProgressChanged (ProgressChangedEventArgs e)
		{
			// Same pattern as OnOperationDone: subscribers run on the control's thread through
			// Invoke.
			if (this.fevOperationProgress != null)
				this.Invoke (new ProgressChangedEventHandler (this.fevOperationProgress), new object[] {this, e});
		}

		/// <summary>
		/// Credentials to be uses in the Http request.
		/// </summary>
		[Browsable (false)]
		public virtual ICredentials Credentials 
		{
			get {return this.credentials;}
			set {this.credentials = value;}
		}
		/// <summary>
		/// Proxy server to be used in the Http request.
		/// </summary>
		[Browsable (false)]
		public virtual IWebProxy Proxy 
		{
			get {return this.proxy;}
			set {this.proxy = value;}
		}

		/// <summary>
		/// Url address of the web service.
		/// </summary>
		[Category ("(DraneVio)")]
		[Description("Url address of the web service")]
		public virtual string URL
		{
			get
			{
				// An unset address reads as an empty string rather than null, so the designer and
				// callers always get a string.
				if (this.address == null) 
				{
					return "";
				}
				else
				{
					return this.address.AbsoluteUri;
				}
			}
			set
			{
				// Null or empty clears the address, and GetCapabilities then just empties the
				// tree; any other value must parse as an absolute Uri, or the Uri constructor
				// throws.
				if (value == null || value == "") 
				{
					this.address = null;
				}
				else
				{
					this.address = new Uri(value);
				}
			}
		}
		/// <summary>
		/// Web service type to get Capabilities from.
		/// </summary>
		[DefaultValue (OGCServiceTypes.WMS)]
		[RefreshProperties (RefreshProperties.All)]
		[Category ("(DraneVio)")]
		[Description("Web service type to get Capabilities from.")]
		public virtual OGCServiceTypes ServiceType 
		{
			get
			{
				return serviceType;
			}
			set
			{
				this.serviceType = value;
				// The version is reset only in the designer: WMS gets 1.1.1, WFS gets 1.1.0, and
				// any other type keeps the current version. At run time Version stays as set, so a
				// caller that changes ServiceType must set Version itself.
				if (this.DesignMode)
				{
					if (this.serviceType == OGCServiceTypes.WMS)
					{
						this.version = "1.1.1";
					}
					else if (this.serviceType == OGCServiceTypes.WFS)
					{
						this.version = "1.1.0";
					}
				}
			}
		}
		/// <summary>
		/// Web service version.
		/// </summary>
		[DefaultValue ("1.1.1")]
		[Category ("(DraneVio)")]
		[Description("Web service version.")]
		public virtual string Version
		{
			get 
			{
				return this.version;
			}
			set 
			{
				this.version = value;
			}
		}
		/// <summary>
		/// Indicates if the control is in a state of Work.
		/// </summary>
		[Browsable (false)]
		public virtual bool IsWorking 
		{
			get 
			{
				// Without a handler no request has been made, so neither working nor error is
				// reported; otherwise TestState interprets the handler's tracked state.
				if (this.handler == null) 
				{
					return false;
				}
				else 
				{
					return TestState.IsWorking(((IStateTrackable)this.handler).State);
				}
			}
		}
		/// <summary>
		/// Indicates if the control is in a state of error.
		/// </summary>
		[Browsable (false)]
		public virtual bool IsError
		{
			get 
			{
				if (this.handler == null) 
				{
					return false;
				}
				else 
				{
					// Same rule as IsWorking; FillTreeWithData reads this to decide whether to
					// throw in the designer.
					return TestState.IsError(((IStateTrackable)this.handler).State);
				}
			}
		}

		/// <summary>
		/// Instruct the designer to get the capabilities while in designer mode.
		/// </summary>
		[DefaultValue (false)]
		[ParenthesizePropertyName (true)]
		[Category ("(DraneVio)")]
		[Description("Instruct the designer to get the capabilities while in designer mode.")]
		[DesignOnly(true)]
		public virtual bool UpdateNow
		{
			// Always reads false, so the designer checkbox acts like a button: setting it to true
			// starts a fetch, and the property shows false again at once.
			get {return false;}
			set
			{
				if (value)
				{
					this.GetCapabilities();
				}
			}
		}

		/// <summary>
		/// Returns a value between 0 and outOf indicating the progress of processing.
		/// </summary>
		public virtual int GetProgress(int outOf)
		{
			// Delegates to the handler's own scaling, so GetProgress(100) gives a percentage;
			// returns 0 before any request.
			IStateTrackable track = this.handler;
			if (track == null)
			{
				return 0;
			}
			else
			{
				return track.GetProgress(outOf);
			}
		}
		/// <summary>
		/// Start the get capabilities process.
		/// </summary>
		public virtual void GetCapabilities()
		{
			// With no URL the tree is emptied, and no request, handler or OperationDone event
			// follows.
			if (this.address == null)
			{
				this.Nodes.Clear();
				return;
			}
			SourceOGCCapabilities source = new SourceOGCCapabilities();
			source.Address = this.address;
			source.Version = this.version;
			source.ServiceType = this.serviceType;
			source.Credentials = this.credentials;
			source.Proxy = this.proxy;
			//Real process
			this.handler = new HandlerOGCCapabilities(source);
			// Each call stores a new handler in place of the previous one. Because the handler
			// runs asynchronously, this method returns at once and results arrive through
			// handler_OperationDone; both callbacks are attached before the request starts.
			this.handler.Synchronous = false;
			this.handler.OperationDone += new System.EventHandler(this.handler_OperationDone);
			this.handler.ProgressChanged += new ProgressChangedEventHandler(this.handler_ProgressChanged);

			this.handler.GetCapabilities();
		}
		/// <summary>
		/// Start the get capabilities process using a Source.
		/// </summary>
		public virtual void GetCapabilities(SourceOGCCapabilities source)
		{
			//Real process
			this.handler = new HandlerOGCCapabilities(source);
			// Same flow as the parameterless overload, but the caller's source supplies address,
			// version, type, credentials and proxy; the control's own properties are not
			// consulted.
			this.handler.Synchronous = false;
			this.handler.OperationDone += new System.EventHandler(this.handler_OperationDone);
			this.handler.ProgressChanged += new ProgressChangedEventHandler(this.handler_ProgressChanged);

			this.handler.GetCapabilities();
		}
		/// <summary>
		/// Fill the TreeView with Capabilities information.
		/// </summary>
		/// <param name="data">Capabilities info.</param>
		public virtual void GetCapabilities(DataOGCCapabilities data)
		{
			// No request is made here; IsError still reflects the handler from any earlier
			// request, and that value decides whether FillTreeWithData throws in the designer.
			this.FillTreeWithData(data);
		}
		/// <summary>
		/// Fill the capabilities tree with the returned data object.
		/// </summary>
		protected virtual void FillTreeWithData(DataOGCCapabilities data)
		{
			// Null data leaves the tree untouched, and because this return comes before the try
			// block, no OperationDone is raised.
			if (data == null)
			{
				return;
			}
			else
			{
				// In the designer a service error surfaces as an exception so it is visible while
				// designing; at run time the method goes on and fills the tree from whatever Data
				// holds.
				if (this.IsError && this.DesignMode)
				{
					string message = "";
					// The last two log entries are appended when they can be read; each lookup has
					// its own try, so one failed lookup is skipped without losing the other.
					try 
					{
						message = message + "\n\n" + MessagesLog.GetMessage(MessagesLog.Count - 2);
					}
					catch {}
					try 
					{
						message = message + "\n\n" + MessagesLog.GetMessage(MessagesLog.Count - 1);
					}
					catch {}
					throw new DraneVioException("DraneVio.Controls.TreeViewOGCFilterCapabilities: Service returned an error" + message);
				}
			}
			try
			{
				// The finally block undoes the wait cursor and BeginUpdate on every exit from
				// here, including the early return when Filtering is null. In that case
				// OperationDone is still raised and the tree is left empty.
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				this.BeginUpdate();
				this.Nodes.Clear();
				FilteringCapabilities filtering = data.Filtering;
				if (filtering == null) 
				{
					return;
				}
				// Each capability group gets a parent node tagged with its source object and is
				// added to the tree only if it received at least one child; for example, spatial
				// filtering whose operand and operator lists are both empty produces no node.
				if (filtering.SpatialFiltering != null)
				{
						TreeNode spatialCapabilitiesNode = new TreeNode("Spatial Capabilities");
						spatialCapabilitiesNode.Tag = filtering.SpatialFiltering;
						//Geometry Operands
						if (filtering.SpatialFiltering.GeometryOperands != null && filtering.SpatialFiltering.GeometryOperands.Operands.Count > 0)
						{
							TreeNode geometryOperandsNode = new TreeNode("Geometry Operands");
							geometryOperandsNode.Tag = filtering.SpatialFiltering.GeometryOperands;
							spatialCapabilitiesNode.Nodes.Add(geometryOperandsNode);
							foreach (string geometryOperand in filtering.SpatialFiltering.GeometryOperands.Operands)
							{
								TreeNode geometryOperandNode = new TreeNode(geometryOperand);
								geometryOperandsNode.Nodes.Add(geometryOperandNode);
							}
						}
						//Spatial Operators
						if (filtering.SpatialFiltering.SpatialOperators != null && filtering.SpatialFiltering.SpatialOperators.Operators.Count > 0)
						{
							TreeNode spatialOperatorsNode = new TreeNode("Spatial Operators");
							spatialOperatorsNode.Tag = filtering.SpatialFiltering.SpatialOperators;
							spatialCapabilitiesNode.Nodes.Add(spatialOperatorsNode);
							foreach (string spatialOperator in filtering.SpatialFiltering.SpatialOperators.Operators)
							{
								TreeNode spatialOperatorNode = new TreeNode(spatialOperator);
								spatialOperatorsNode.Nodes.Add(spatialOperatorNode);
							}
						}
						if (spatialCapabilitiesNode.Nodes.Count > 0)
						{
							this.Nodes.Add(spatialCapabilitiesNode);
						}
				}
				if (filtering.ScalarFiltering != null)
				{
					TreeNode scalarCapabilitiesNode = new TreeNode("Scalar Capabilities");
					scalarCapabilitiesNode.Tag = filtering.ScalarFiltering;
					//Logical Operators
					if (filtering.ScalarFiltering.SupportsLogical == true)
					{
						// Logical support is a single flag, so the And, Or and Not children are
						// fixed labels rather than service data, and this node has no Tag.
						TreeNode logicalOperatorsNode = new TreeNode("Logical Operators");
						scalarCapabilitiesNode.Nodes.Add(logicalOperatorsNode);
						TreeNode andNode = new TreeNode("And");
						logicalOperatorsNode.Nodes.Add(andNode);
						TreeNode orNode = new TreeNode("Or");
						logicalOperatorsNode.Nodes.Add(orNode);
						TreeNode notNode = new TreeNode("Not");
						logicalOperatorsNode.Nodes.Add(notNode);
					}
					//Comparison Operators
					if (filtering.ScalarFiltering.ComparisonFiltering != null && filtering.ScalarFiltering.ComparisonFiltering.Operators.Count > 0)
					{
						TreeNode comparisonOperatorsNode = new TreeNode("Comparison Operators");
						comparisonOperatorsNode.Tag = filtering.ScalarFiltering.ComparisonFiltering;
						foreach (string comparisonOperator in filtering.ScalarFiltering.ComparisonFiltering.Operators)
						{
							TreeNode comparisonOperatorNode = new TreeNode(comparisonOperator);
							comparisonOperatorsNode.Nodes.Add(comparisonOperatorNode);
						}
						if (comparisonOperatorsNode.Nodes.Count > 0)
						{
							scalarCapabilitiesNode.Nodes.Add(comparisonOperatorsNode);
						}
					}
					//Arithmetic Operators
					if (filtering.ScalarFiltering.ArithmeticOperators != null)
					{
						// Simple arithmetic is likewise a flag that yields four fixed labels. Each
						// function node is named from the data and tagged with its
						// FunctionFiltering object, so a selection handler can read the function
						// from Tag.
						TreeNode arithmeticNode = new TreeNode("Arithmetic Operators");

						if (filtering.ScalarFiltering.ArithmeticOperators.SupportsSimpleArithmetic == true)
						{
							TreeNode simpleArithmeticNode = new TreeNode("Simple Arithmetic");
							arithmeticNode.Nodes.Add(simpleArithmeticNode);
							TreeNode additionNode = new TreeNode("Addision");
							simpleArithmeticNode.Nodes.Add(additionNode);
							TreeNode substractionNode = new TreeNode("Substraction");
							simpleArithmeticNode.Nodes.Add(substractionNode);
							TreeNode multiplicationNode = new TreeNode("Multiplication");
							simpleArithmeticNode.Nodes.Add(multiplicationNode);
							TreeNode divisionNode = new TreeNode("Division");
							simpleArithmeticNode.Nodes.Add(divisionNode);
						}
						//Functions
						if (filtering.ScalarFiltering.ArithmeticOperators.Functions != null && filtering.ScalarFiltering.ArithmeticOperators.Functions.Count > 0)
						{
							TreeNode functionsNode = new TreeNode("Functions");
							foreach (FunctionFiltering function in filtering.ScalarFiltering.ArithmeticOperators.Functions)
							{
								TreeNode functionNode = new TreeNode(function.Name);
								functionNode.Tag = function;
								functionsNode.Nodes.Add(functionNode);
							}
							if (functionsNode.Nodes.Count > 0)
							{
								arithmeticNode.Nodes.Add(functionsNode);
							}
						}
						if (arithmeticNode.Nodes.Count > 0)
						{
							scalarCapabilitiesNode.Nodes.Add(arithmeticNode);
						}
					}
					// The scalar node appears only if logical, comparison or arithmetic children
					// were added under it.
					if (scalarCapabilitiesNode.Nodes.Count > 0)
					{
						this.Nodes.Add(scalarCapabilitiesNode);
					}
				}
				if (filtering.TemporalFiltering != null)
				{
					TreeNode temporalCapabilitiesNode = new TreeNode("Temporal Capabilities");
					temporalCapabilitiesNode.Tag = filtering.TemporalFiltering;
					//Temporal Operands
					if (filtering.TemporalFiltering.TemporalOperators != null && filtering.TemporalFiltering.TemporalOperators.Operands != null && filtering.TemporalFiltering.TemporalOperators.Operands.Count > 0)
					{
						// Operands and operators both come from TemporalOperators; this node is
						// tagged with the operand list itself, while the operators node below is
						// tagged with the owning TemporalOperators object.
						TreeNode temporalOperandsNode = new TreeNode("Temporal Operands");
						temporalOperandsNode.Tag = filtering.TemporalFiltering.TemporalOperators.Operands;
						temporalCapabilitiesNode.Nodes.Add(temporalOperandsNode);
						foreach (string temporalOperand in filtering.TemporalFiltering.TemporalOperators.Operands)
						{
							TreeNode temporalOperandNode = new TreeNode(temporalOperand);
							temporalOperandsNode.Nodes.Add(temporalOperandNode);
						}
					}
					//Temporal Operators
					if (filtering.TemporalFiltering.TemporalOperators != null && filtering.TemporalFiltering.TemporalOperators.Operators.Count > 0)
					{
						TreeNode temporalOperatorsNode = new TreeNode("Temporal Operators");
						temporalOperatorsNode.Tag = filtering.TemporalFiltering.TemporalOperators;
						temporalCapabilitiesNode.Nodes.Add(temporalOperatorsNode);
						foreach (string terporalOperator in filtering.TemporalFiltering.TemporalOperators.Operators)
						{
							TreeNode temporalOperatorNode = new TreeNode(terporalOperator);
							temporalOperatorsNode.Nodes.Add(temporalOperatorNode);
						}
					}
					if (temporalCapabilitiesNode.Nodes.Count > 0)
					{
						this.Nodes.Add(temporalCapabilitiesNode);
					}
				}
				if (filtering.IdFiltering != null)
				{
					// The Id node is built only when at least one flag is true, so it always gets
					// a child and needs no emptiness check afterwards.
					if (filtering.IdFiltering.SupportsFid == true || filtering.IdFiltering.SupportsGmlObjectId == true)
					{
						TreeNode idCapabilitiesNode = new TreeNode("Id Capabilities");
						idCapabilitiesNode.Tag = filtering.IdFiltering;
						if (filtering.IdFiltering.SupportsFid == true)
						{
							TreeNode featureIdNode = new TreeNode("FeatureId");
							idCapabilitiesNode.Nodes.Add(featureIdNode);
						}
						if (filtering.IdFiltering.SupportsGmlObjectId == true)
						{
							TreeNode gmlObjectIdNode = new TreeNode("GmlObjectId");
							idCapabilitiesNode.Nodes.Add(gmlObjectIdNode);
						}
						this.Nodes.Add(idCapabilitiesNode);
					}
				}
				// Expanding everything and scrolling the first root into view shows the whole
				// result at once; on an empty tree both steps are skipped, since Nodes[0] would be
				// out of range.
				if (this.Nodes.Count > 0) 
				{
					this.ExpandAll();
					this.Nodes[0].EnsureVisible();
				}
			}
			finally 
			{
				// EndUpdate pairs with the BeginUpdate above so the tree repaints again;
				// OperationDone is raised last, so subscribers see the finished tree.
				this.EndUpdate();
				this.Cursor = System.Windows.Forms.Cursors.Default;
				this.OnOperationDone(EventArgs.Empty);
			}

		}
		//delegates
		private void handler_OperationDone (object sender, System.EventArgs e) 
		{
			// The handler reports from another thread, so this method re-invokes itself on the
			// control's thread before touching nodes or the cursor.
			if (this.InvokeRequired) 
			{
				this.Invoke (new System.EventHandler(handler_OperationDone), new object[] {this, e});
				return;
			}
			// No fill happens when the window handle reads as zero.
			if (this.Handle == IntPtr.Zero) 
			{
				return;
			}
			// Data is cast with as, so any object that is not a DataOGCCapabilities becomes null
			// and FillTreeWithData returns without changes.
			this.FillTreeWithData(this.handler.Data as DataOGCCapabilities);
		}
		private delegate void DelegateFillTree();
		private void handler_ProgressChanged (object sender, System.ComponentModel.ProgressChangedEventArgs e) 
		{
			if (this.InvokeRequired) 
			{
				this.Invoke (new System.ComponentModel.ProgressChangedEventHandler(this.handler_ProgressChanged), new object[] {this, e});
				return;
			}
			if (this.Handle == IntPtr.Zero) 
			{
				return;
			}
			// The handler's own event arguments are not forwarded; progress is re-read from the
			// handler, scaled to 0–100, and passed on without user state.
			int progress = 0;
			IStateTrackable track = this.handler;
			if (track != null)
			{
				progress = track.GetProgress(100);
			}
			ProgressChangedEventArgs args = new ProgressChangedEventArgs(progress, null); 
			this.OnOperationProgressChanged(args);
		}
		/// <summary>
		/// Ensures that handler aborts. Stops the processing of the web service and cancels the request.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			// Any request held by the stored handler is aborted before the control itself is
			// released.
			if (this.handler != null)
			{
				this.handler.Abort();
			}
			base.Dispose(disposing);
		}	

	}
}
