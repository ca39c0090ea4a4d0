using System;
using System.Runtime.Serialization;

namespace DraneVio.Data
{
    /// <summary>
    /// Binds only the types that saved layers and session packages hold: the project's own, and the
    /// framework's values, collections and drawing types among them. Any other type in a file stops
    /// the read before an object of it is built.
    /// </summary>
    public sealed class SavedTypesBinder : SerializationBinder
    {
        private static readonly string[] frameworkTypes = {
            "System.Object", "System.String", "System.DateTime", "System.TimeSpan", "System.Decimal", "System.Guid",
            "System.Version", "System.Uri", "System.OrdinalComparer", "System.Nullable`1", "System.Text.StringBuilder", "System.Collections.ArrayList",
            "System.Collections.Specialized.StringCollection", "System.Collections.ObjectModel.Collection`1",
            "System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.KeyValuePair`2",
            "System.Collections.Generic.SortedList`2", "System.Collections.Generic.SortedList`2+KeyList",
            "System.Collections.Generic.SortedList`2+ValueList", "System.Collections.Generic.GenericComparer`1",
            "System.Collections.Generic.GenericEqualityComparer`1", "System.Drawing.Color", "System.Drawing.Point",
            "System.Drawing.PointF", "System.Drawing.Size", "System.Drawing.SizeF", "System.Drawing.Rectangle",
            "System.Drawing.RectangleF", "System.Drawing.Font", "System.Drawing.Image", "System.Drawing.Bitmap", "System.Xml.XmlDocument" };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // A point symbol saved after a draw holds its transform delegate, which is set again at
            // each draw. A delegate can name any method, so its records are read as plain objects
            // and dropped.
            if (typeName.StartsWith("System.DelegateSerializationHolder") || typeName == "System.Reflection.MemberInfoSerializationHolder")
                return typeof(object);

            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsSaved(type))
                throw new SerializationException("Type " + typeName + " is not one that saved layers hold.");
            return type;
        }

        private static bool IsSaved(Type type)
        {
            if (type.IsArray)
                return IsSaved(type.GetElementType());
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                    if (!IsSaved(argument))
                        return false;
                type = type.GetGenericTypeDefinition();
            }
            string assembly = type.Assembly.GetName().Name;
            return assembly.StartsWith("DraneVio") || assembly.StartsWith("Gaia") || type.IsPrimitive || type.IsEnum
                || Array.IndexOf(frameworkTypes, type.FullName) >= 0;
        }
    }
}
