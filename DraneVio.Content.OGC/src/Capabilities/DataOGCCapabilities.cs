/*
 * Holds the parsed result of an OGC capabilities document: service flags, version, the supported
 * request items, optional filter capabilities and a list of layer items. HandlerOGCCapabilities
 * creates an instance and passes it to Parser.Parse, which fills it in place. For that reason the
 * request and layer collections are created with the instance and exposed without setters, and
 * callers add to them directly. HasData reports whether the parse produced any layer. The flags
 * and Filtering keep their defaults (false and null) unless they are set.
 */
using System;
using System.Collections.Generic;
using DraneVio;

namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public class DataOGCCapabilities : DataObject
	{
        public DataOGCCapabilities() { }

        public override bool HasData()
        {
            // Only layers count here: a document with request items but zero layers gives false,
            // and a single layer is enough to give true.
            return (this.layerItems != null && this.layerItems.Count > 0);
        }

        private bool supportSLD;
        private bool userLayer;
        private bool userStyle;
        private bool remoteWFS;
        private OGCServiceTypes serviceType;
        private string version;
                
        /// <summary>
        /// Created with the instance and exposed without a setter, so the same collection object
        /// lives as long as the instance and is filled in place.
        /// </summary>
        private RequestItemCollection requestItems = new RequestItemCollection();
        
        /// <summary>
        /// Stays null until it is assigned, so callers must check it before walking into the
        /// filtering tree.
        /// </summary>
        private Filtering.FilteringCapabilities filteringcapabilities;

        /// <summary>
        /// Like requestItems, this list is fixed at construction and filled in place; HasData reads
        /// its count.
        /// </summary>
        private List<LayerItem> layerItems = new List<LayerItem>(); 

        /// <summary>
        /// SupportSLD
        /// </summary>
		public bool SupportSLD
		{
			get{ return supportSLD;}
			set{ supportSLD = value;}
		}

        /// <summary>
        /// UserLayer
        /// </summary>
		public bool UserLayer
		{
			get{ return userLayer;}
			set{ userLayer = value;}
		}

        /// <summary>
        /// UserStyle
        /// </summary>
		public bool UserStyle
		{
			get{ return userStyle;}
			set{ userStyle = value;}
		}

        /// <summary>
        /// RemoteWFS
        /// </summary>
		public bool RemoteWFS
		{
			get{ return remoteWFS;}
			set{ remoteWFS = value;}
		}

        /// <summary>
        /// OGCServiceType
        /// </summary>
		public OGCServiceTypes ServiceType
		{
			get{ return serviceType;}
			set{ serviceType = value;}
		}

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Filtering
        /// </summary>
		public Filtering.FilteringCapabilities Filtering
		{
			get{ return filteringcapabilities;}
			set{ filteringcapabilities = value;}
		}

        /// <summary>
        /// RequestItems
        /// </summary>
		public RequestItemCollection RequestItems
		{
			get{ return requestItems;}
		}	

        /// <summary>
        /// VendorSpecificCapabilities
        /// </summary>
        public string VendorSpecificCapabilities { get; set; }

        /// <summary>
        /// LayerItems collection
        /// </summary>
        public List<LayerItem> LayerItems
        {
            get { return this.layerItems; }
        }
	}
}
