/*
 * Names the OGC service kinds and GML versions, both marked serializable.
 */
namespace DraneVio.Content.OGC
{    
    [System.Serializable]
    public enum OGCServiceTypes
    {
        WMS,
        WFS,
        WCS,
        CSW,
        WMTS,
        WMSC
    };
}

namespace DraneVio.Content.OGC.GML
{
    [System.Serializable]
    public enum GmlVersions
    {
        GML2,
        GML3,
        GML3_2,
        /// <summary>
        /// Last member, so its value is 3.
        /// </summary>
        GML_Undefined
    }
}
