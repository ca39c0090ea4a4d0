using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace DraneVio.Content.OGC.WFS {
    public class TransactionBuilder {

        #region Public Members

        /// <summary>
        /// Chooses the GML encoding for every Insert and Update built afterwards; being a static
        /// field, a change affects all callers in the process, including builds already in
        /// progress.
        /// </summary>
        public static OGC.GML.GmlVersions TransactionsGmlVersion = OGC.GML.GmlVersions.GML2;

        /// <summary>
        /// Overloaded. Builds the transaction document placing managing the transaction elements.
        /// </summary>
        /// <param name="transactions">list of transactions</param>
        /// <param name="additionalNamespaces">additional namespaces definition, in xmlns:prefix="value" format</param>
        /// <param name="version">transaction version</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns transcation XML</returns>
        public static string BuildTransaction(string[] transactions, string additionalNamespaces, string version, string handle) {
            return BuildTransaction(transactions,additionalNamespaces,version,handle,null);
        }

        /// <summary>
        /// Builds the transaction document placing managing the transaction elements.
        /// </summary>
        /// <param name="transactions">list of transactions</param>
        /// <param name="additionalNamespaces">additional namespaces definition, in xmlns:prefix="value" format</param>
        /// <param name="version">transaction version</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <param name="lockId">Lock ID for transacting on features</param>
        /// <returns>Returns transcation XML</returns>
        public static string BuildTransaction(string[] transactions, string additionalNamespaces, string version, string handle, string lockId) {
            return BuildTransaction(transactions, additionalNamespaces, version, handle, lockId, true);
        }

        /// <summary>
        /// Builds the transaction document placing managing the transaction elements.
        /// </summary>
        /// <param name="transactions">list of transactions</param>
        /// <param name="additionalNamespaces">additional namespaces definition, in xmlns:prefix="value" format</param>
        /// <param name="version">transaction version</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <param name="lockId">Lock ID for transacting on features</param>
        /// <param name="addXmlDeclaration">add XML definition at the beginning of the document</param>
        /// <returns>Returns transcation XML</returns>
        public static string BuildTransaction(string[] transactions, string additionalNamespaces, string version, string handle, string lockId, Boolean addXmlDeclaration) {
            // Output order is fixed: optional declaration, Transaction start tag with attributes
            // and namespaces, optional LockId, then the operations in array order.
            StringBuilder xml = new StringBuilder();
            if (addXmlDeclaration) {
                xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            }
            // The trailing space after each attribute lets the next attribute or namespace follow
            // without a separator.
            xml.Append("<Transaction service=\"WFS\" ");
            if (version != null) {
                xml.AppendFormat("version=\"{0}\" ", EscapeXml(version));
            }
            if (handle != null) {
                xml.AppendFormat("handle=\"{0}\" ", EscapeXml(handle));
            }
            xml.Append("xmlns=\"http://www.opengis.net/wfs\" ");
            
            // The namespace text is inserted raw and unescaped, so it must already be well-formed
            // attribute text such as xmlns:app="uri"; null or empty adds nothing.
            if (additionalNamespaces != null) {
                xml.Append(additionalNamespaces);
            }
            // The leading space separates these declarations from caller namespaces that may lack
            // a trailing space.
            xml.Append(" xmlns:ogc=\"http://www.opengis.net/ogc\" xmlns:gml=\"http://www.opengis.net/gml\">");
            // LockId must come before the operations; a null or empty lock is left out entirely,
            // so no empty element is ever sent.
            if (!string.IsNullOrEmpty(lockId)) {
                xml.Append("<LockId>");
                xml.Append(EscapeXml(lockId));
                xml.Append("</LockId>");
            }
            // Operation strings are appended verbatim and unescaped, so they must be complete XML
            // fragments; a null array throws here, and an empty one yields a Transaction with no
            // operations.
            foreach(string transaction in transactions){
                xml.AppendFormat("{0}", transaction); 
            }
            xml.Append("</Transaction>");
            
            return xml.ToString();
        }

        /// <summary>
        /// Overloaded. Builds the transaction document placing managing the transaction elements.
        /// </summary>
        /// <param name="transaction">single transaction</param>
        /// <param name="additionalNamespaces">additional namespaces definition, in xmlns:prefix="value" format</param>
        /// <param name="version">transaction version</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <param name="lockId">Lock ID for transacting on features</param>
        /// <returns>Returns transcation XML</returns>
        public static string BuildTransaction(string transaction, string additionalNamespaces, string version, string handle, string lockId) {
            return BuildTransaction(new string[] { transaction }, additionalNamespaces, version, handle, lockId);
        }

        /// <summary>
        /// Overloaded. Builds the transaction document placing managing the transaction elements.
        /// </summary>
        /// <param name="transaction">single transaction</param>
        /// <param name="additionalNamespaces">additional namespaces definition, in xmlns:prefix="value" format</param>
        /// <param name="version">transaction version</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns transcation XML</returns>
        public static string BuildTransaction(string transaction, string additionalNamespaces, string version, string handle) {
            return BuildTransaction(new string[]{transaction}, additionalNamespaces, version, handle, null);
        }

        /// <summary>
        /// Builds the Insert method and packs the features for insersion.
        /// </summary>
        /// <param name="features">Features to be packed and send to insertion</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the insert transaction</returns>
        public static string BuildInsert(Content.Features.ItemList features, string handle) {
            // An empty Insert is refused before any XML is built, so a caller never gets a
            // fragment with no features.
            if (features == null || features.Count <= 0) {
                throw new DraneVio.DraneVioException("Features parameter can not be empty");
            }

            StringBuilder xml = new StringBuilder();

            xml.Append("<Insert ");
            if (handle != null) {
                xml.AppendFormat("handle=\"{0}\" ", EscapeXml(handle));
            }
            xml.Append(">");
            foreach (Content.Features.Item feature in features) {
                // The GML version is read once per feature, so all features in a normal call share
                // one encoding.
                if (TransactionsGmlVersion == GML.GmlVersions.GML2) {
                    // The feature's GML is appended unescaped as child markup, not as text.
                    xml.Append(OGC.GML.FeaturesToGML.GetGML(feature).OuterXml);
                } else {
                    xml.Append(OGC.GML.FeaturesToGML.GetGML3(feature).OuterXml);
                }
            }
            xml.Append("</Insert>");

            return xml.ToString();
        }

        /// <summary>
        /// Builds the Insert method and packs a single feature for insersion.
        /// </summary>
        /// <param name="feature">Feature to be packed and send to insertion</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the insert transaction</returns>
        public static string BuildInsert(Content.Features.Item feature, string handle) {
            Content.Features.ItemList features = new Content.Features.ItemList();
            features.Add(feature);
            return BuildInsert(features, handle);
        }

        /// <summary>
        /// Builds the Delete method and packs the features list (by FID) for deletion.
        /// </summary>
        /// <param name="fidCollection">List of fids to be deleted</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the delete transaction</returns>
        public static string BuildDelete(string[] fidCollection, string featureName, string handle) {

            // Both the fid list and the type name are checked before any output, so a failed call
            // produces no partial fragment.
            if (fidCollection == null || fidCollection.Length <= 0) {
                throw new DraneVio.DraneVioException("fidCollection parameter can not be empty");
            }

            if (featureName == null || featureName.Length <= 0) {
                throw new DraneVio.DraneVioException("featureName parameter must have a value");
            }

            StringBuilder xml = new StringBuilder();

            // When there is no handle the start tag stays "<Delete typeName="x">", with no stray
            // space.
            xml.AppendFormat("<Delete typeName=\"{0}\"", EscapeXml(featureName));
            if (handle != null) {
                xml.AppendFormat(" handle=\"{0}\" ", EscapeXml(handle));
            }
            xml.Append(">");
            // One filter lists every fid, so all of them are deleted in a single Delete element.
            xml.Append(Content.OGC.Filters.SimpleFilterBuilder.BuildFilterByFid(fidCollection));
            xml.Append("</Delete>");
            return xml.ToString();
        }

        /// <summary>
        /// Builds the Delete method and packs the features list (by FID) for deletion.
        /// </summary>
        /// <param name="fidList">List of fids to be deleted</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the delete transaction</returns>
        public static string BuildDelete(List<string> fidList, string featureName, string handle) {

            if (fidList == null || fidList.Count <= 0) {
                throw new DraneVio.DraneVioException("fidList parameter can not be empty");
            }

            if (featureName == null || featureName.Length <= 0) {
                throw new DraneVio.DraneVioException("featureName parameter must have a value");
            }

            StringBuilder xml = new StringBuilder();

            xml.AppendFormat("<Delete typeName=\"{0}\"", EscapeXml(featureName));
            if (handle != null) {
                xml.AppendFormat(" handle=\"{0}\" ", EscapeXml(handle));
            }
            xml.Append(">");
            xml.Append(Content.OGC.Filters.SimpleFilterBuilder.BuildFilterByFid(fidList));
            xml.Append("</Delete>");
            return xml.ToString();
        }

        /// <summary>
        /// Builds the Delete method and packs a single feature (by FID) for deletion.
        /// </summary>
        /// <param name="fid">fid to be deleted</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the fid belongs to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the delete transaction</returns>
        public static string BuildDelete(string fid, string featureName, string handle) {
            // A null fid passes the length check as a one-element array and reaches the filter
            // builder as null.
            return BuildDelete(new string[] { fid }, featureName, handle);

        }

        /// <summary>
        /// Builds the Update method and packs the features and fid's list for updating.
        /// </summary>
        /// <param name="features">Features to be updated</param>
        /// <param name="fidCollection">List of fids to be updated</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the features/fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the update transaction</returns>
        public static string BuildUpdate(Content.Features.ItemList features, string[] fidCollection, string featureName, string handle) {
            if (fidCollection == null || fidCollection.Length <= 0) {
                throw new DraneVio.DraneVioException("fidCollection parameter can not be empty");
            }

            if (featureName == null || featureName.Length <= 0) {
                throw new DraneVio.DraneVioException("featureName parameter must have a value");
            }

            // This check relies on features being non-null; fids pair with features by position,
            // so the first fid goes with the first feature, and so on.
            if (fidCollection.Length != features.Count) {
                throw new DraneVio.DraneVioException("fidCollection and features items number do not match");
            }
            StringBuilder xml = new StringBuilder();
            int i = 0;

            // Each feature produces its own Update element with its own single-fid filter, so
            // three features give three Update elements.
            foreach (Content.Features.Item feature in features) {
                xml.AppendFormat("<Update typeName=\"{0}\"", EscapeXml(featureName));
                if (handle != null) {
                    xml.AppendFormat(" handle=\"{0}\" ", EscapeXml(handle));
                }
                xml.Append(">");

                // Every element is sent, with no regard to a change tag; use the BuildUpdateEx
                // overloads to send only tagged elements.
                List<Content.Features.ItemElement> elements = Content.Features.FeatureAnalysis.GetAllElements(feature as Content.Features.ItemMember);
                if (elements != null) {
                    foreach (Content.Features.ItemElement element in elements) {
                        xml.Append("<Property>");
                        // Without a prefix the name is sent bare, for example "NAME"; with one it
                        // becomes "app:NAME".
                        if (string.IsNullOrEmpty(element.Prefix)) {
                            xml.AppendFormat("<Name>{0}</Name><Value>{1}</Value>", EscapeXml(element.Name), EscapeXml(element.Value));
                        } else {
                            xml.AppendFormat("<Name>{0}:{1}</Name><Value>{2}</Value>", EscapeXml(element.Prefix), EscapeXml(element.Name), EscapeXml(element.Value));
                        }
                        xml.Append("</Property>");
                    }
                }

                List<Content.Features.ItemGeometry> geometries = Content.Features.FeatureAnalysis.GetAllGeometries(feature as Content.Features.ItemMember);
                if (geometries != null) {
                    foreach (Content.Features.ItemGeometry geometry in geometries) {
                        xml.Append("<Property>");

                        string value;
                        if (TransactionsGmlVersion == GML.GmlVersions.GML2) {
                            // Geometry GML goes into Value as markup, so it is not escaped, unlike
                            // plain element values.
                            value = OGC.GML.FeaturesToGML.GetGML(geometry.GeometryObject).OuterXml;
                        } else {
                            value = OGC.GML.FeaturesToGML.GetGML3(geometry.GeometryObject).OuterXml;
                        }
                        if (string.IsNullOrEmpty(geometry.Parent.Prefix)) {
                            xml.AppendFormat("<Name>{0}</Name><Value>{1}</Value>", EscapeXml(geometry.Parent.Name), value);
                        } else {
                            xml.AppendFormat("<Name>{0}:{1}</Name><Value>{2}</Value>", EscapeXml(geometry.Parent.Prefix), EscapeXml(geometry.Parent.Name), value);
                        }
                        xml.Append("</Property>");
                    }
                }

                // The fid at index i must belong to this feature; i advances only once the filter
                // has been written.
                xml.Append(Content.OGC.Filters.SimpleFilterBuilder.BuildFilterByFid(fidCollection[i]));

                i++;
                xml.Append("</Update>");
            }

            return xml.ToString();
        }

        /// <summary>
        /// Builds the Update method and packs the features and fid's list for updating.
        /// </summary>
        /// <param name="features">Features to be updated</param>
        /// <param name="fidList">List of fids to be updated</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the features/fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the update transaction</returns>
        public static string BuildUpdate(Content.Features.ItemList features, List<string> fidList, string featureName, string handle) {
            return BuildUpdateT(features, fidList, featureName, handle, false, true);
        }

        /// <summary>
        /// Builds the Update method and packs the modified elements and fid's list for updating.
        /// </summary>
        /// <param name="features">Features to be updated. Elements to update must be tagged with a true value</param>
        /// <param name="fidList">List of fids to be updated</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the features/fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the update transaction</returns>
        public static string BuildUpdateEx(Content.Features.ItemList features, List<string> fidList, string featureName, string handle) {
            return BuildUpdateT(features, fidList, featureName, handle, true, true);
        }

        /// <summary>
        /// Builds the Update method and packs the modified elements and fid's list for updating.
        /// </summary>
        /// <param name="features">Features to be updated. Elements to update must be tagged with a true value</param>
        /// <param name="fidList">List of fids to be updated</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the features/fids belong to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <param name="usePropertiesPrefix">use the prefix in the property names; when false the prefix is stripped, which requires that the feature element names do not have the same name as their prefix.</param>
        /// <returns>Returns the update transaction</returns>
        public static string BuildUpdateEx(Content.Features.ItemList features, List<string> fidList, string featureName, string handle, Boolean usePropertiesPrefix) {
            return BuildUpdateT(features, fidList, featureName, handle, true, usePropertiesPrefix);
        }

        /// <summary>
        /// usetag limits output to elements whose Tag is boxed true; with usePropertiesPrefix false
        /// the prefix is dropped from Name.
        /// </summary>
        static string BuildUpdateT(Content.Features.ItemList features, List<string> fidList, string featureName, string handle, Boolean usetag, Boolean usePropertiesPrefix) {
            if (fidList == null || fidList.Count <= 0) {
                throw new DraneVio.DraneVioException("fidList parameter can not be empty");
            }

            if (featureName == null || featureName.Length <= 0) {
                throw new DraneVio.DraneVioException("featureName parameter must have a value");
            }

            if (fidList.Count != features.Count) {
                throw new DraneVio.DraneVioException("fidList and features items number do not match");
            }
            StringBuilder xml = new StringBuilder();

            int i = 0;
            foreach (Content.Features.Item feature in features) {
                xml.AppendFormat("<Update typeName=\"{0}\"", EscapeXml(featureName));
                if (handle != null) {
                    xml.AppendFormat(" handle=\"{0}\" ", EscapeXml(handle));
                }
                xml.Append(">");

                List<Content.Features.ItemElement> elements = Content.Features.FeatureAnalysis.GetAllElements(feature as Content.Features.ItemMember);
                if (elements != null) {
                    foreach (Content.Features.ItemElement element in elements) {
                        try {
                            // A null or false Tag skips the element; a Tag holding a non-Boolean
                            // makes the cast throw, and the catch below then skips only that
                            // element.
                            if (!usetag || (element.Tag != null && (Boolean)element.Tag)) {
                                xml.Append("<Property>");
                                if (!usePropertiesPrefix || string.IsNullOrEmpty(element.Prefix)) {
                                    xml.AppendFormat("<Name>{0}</Name><Value>{1}</Value>", EscapeXml(element.Name), EscapeXml(element.Value));
                                } else {
                                    xml.AppendFormat("<Name>{0}:{1}</Name><Value>{2}</Value>", EscapeXml(element.Prefix), EscapeXml(element.Name), EscapeXml(element.Value));
                                }
                                xml.Append("</Property>");
                            }
                        } catch { }
                    }
                }

                List<Content.Features.ItemGeometry> geometries = Content.Features.FeatureAnalysis.GetAllGeometries(feature as Content.Features.ItemMember);
                if (geometries != null) {
                    foreach (Content.Features.ItemGeometry geometry in geometries) {
                        int start = xml.Length;
                        try {
                            // A geometry is sent only when its parent element is tagged true; a
                            // null parent is skipped when tags are used.
                            if (!usetag || (geometry.Parent != null && geometry.Parent.Tag != null && (Boolean)geometry.Parent.Tag)) {
                                xml.Append("<Property>");

                                string value;
                                if (TransactionsGmlVersion == GML.GmlVersions.GML2) {
                                    value = OGC.GML.FeaturesToGML.GetGML(geometry.GeometryObject).OuterXml;
                                } else {
                                    value = OGC.GML.FeaturesToGML.GetGML3(geometry.GeometryObject).OuterXml;
                                }
                                // With tags off, a null Parent throws here, and the geometry is
                                // then dropped silently by the catch.
                                if (!usePropertiesPrefix || string.IsNullOrEmpty(geometry.Parent.Prefix)) {
                                    xml.AppendFormat("<Name>{0}</Name><Value>{1}</Value>", EscapeXml(geometry.Parent.Name), value);
                                } else {
                                    xml.AppendFormat("<Name>{0}:{1}</Name><Value>{2}</Value>", EscapeXml(geometry.Parent.Prefix), EscapeXml(geometry.Parent.Name), value);
                                }
                                xml.Append("</Property>");
                            }
                        } catch { xml.Length = start; }
                    }
                }

                // The fid lookup and counter stay outside the per-property try blocks, so pairing
                // by position holds even when properties are skipped.
                xml.Append(Content.OGC.Filters.SimpleFilterBuilder.BuildFilterByFid(fidList[i]));

                i++;
                xml.Append("</Update>");
            }

            return xml.ToString();
        }

        /// <summary>
        /// Builds the Update method and packs the features and fid's list for updating.
        /// </summary>
        /// <param name="feature">Feature to be updated</param>
        /// <param name="fid">fid to be updated</param>
        /// <param name="featureName">Feature Type/Name/TypeName that the feature/fid belongs to</param>
        /// <param name="handle">identifier no return in the response</param>
        /// <returns>Returns the update transaction</returns>
        public static string BuildUpdate(Content.Features.Item feature, string fid, string featureName, string handle) {
            Content.Features.ItemList featureset = new Content.Features.ItemList();
            featureset.Add(feature);

            // Goes through the array overload, so every element is sent whatever its Tag holds.
            return BuildUpdate(featureset, new string[] { fid }, featureName, handle);
        }

        /// <summary>
        /// Null stays null, so callers check for null before calling; any other value is turned
        /// into a string and its five XML special characters are escaped.
        /// </summary>
        private static string EscapeXml(object value) {
            if (value == null) {
                return null;
            }
            return SecurityElement.Escape(Convert.ToString(value));
        }

        #endregion

    }
}
