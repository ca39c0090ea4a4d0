/*
 * Serializable data holders describing one coverage: title, identifier, abstract, keywords,
 * supported CRSs and formats, and a spatial domain of bounding boxes plus a grid CRS with base
 * CRS, type, origin, offset points and grid CS. They hold values only and have no behaviour.
 */
using System;
using System.Collections.Generic;
using DraneVio.Geometries;
using CarbonCRS = DraneVio;

namespace DraneVio.Content.OGC.WCS
{
    [Serializable]
    public class CoverageDescription
    {
        public string Title
        { get; set; }
        public string Identifier
        { get; set; }
        public string Abstract
        { get; set; }
        public List<string> Keywords 
        { get; set; }
        public CoverageDescriptionSpatialDomain SpatialDomain 
        { get; set; }
        public List<CarbonCRS.CoordinateReferenceSystem> SupportedCRS 
        { get; set; }
        public List<string> SupportedFormats 
        { get; set; }
    }
    /// <summary>
    /// As a struct, the spatial domain is copied on assignment, but the copy's BoundingBoxes still
    /// refers to the same list; the same holds for the grid CRS struct below and its GridOffsets
    /// list.
    /// </summary>
    [Serializable]
    public struct CoverageDescriptionSpatialDomain
    {
        public List<BoundingBox> BoundingBoxes
        { get; set; }
        public CoverageDescriptionGridCRS GridCRS;
    }
    [Serializable]
    public struct CoverageDescriptionGridCRS
    {
        public CarbonCRS.CoordinateReferenceSystem GridBaseCRS
        { get; set; }
        public string GridType
        { get; set; }
        public Point GridOrigin
        { get; set; }
        public List<Point> GridOffsets
        { get; set; }
        public string GridCS
        { get; set; }
    }
}
