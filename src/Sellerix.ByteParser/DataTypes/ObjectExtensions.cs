/*
 * Builds the bytes with a BinaryWriter over a MemoryStream. Write dispatches on the declared
 * type's TypeCode: listed primitives are written directly, byte[] as its length and then its data,
 * and every other type goes to WriteProperties, which calls Write again for each property.
 * ModelTests pins this layout value by value, and the response bytes that ApiTests expects follow
 * it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace Sellerix.ByteParser.DataTypes
{
    /// <summary>
    /// Writes a value as little-endian bytes: bool, byte, short, int and long in their size, a string as UTF-8 behind
    /// its 7-bit encoded length, a byte[] behind its Int32 length, an object as its public properties in the order
    /// they are declared, base type first, leaving out those marked [IgnoreDataMember].
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The layout is chosen by type, not by value.GetType(), so a null string or byte[] still
        /// writes its empty form, for example {0} for a null string.
        /// </summary>
        public static byte[] ToBytes(this object value, Type type)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                Write(writer, value, type);
                return stream.ToArray();
            }
        }

        private static void Write(BinaryWriter writer, object value, Type type)
        {
            // An enum reports its underlying type's TypeCode, so a byte-based enum is written as
            // one byte. Unlisted codes such as UInt32 or Double fall to default and are written
            // through their public properties, which those types do not have.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    writer.Write(Convert.ToBoolean(value));
                    break;
                case TypeCode.Byte:
                    writer.Write(Convert.ToByte(value));
                    break;
                case TypeCode.Int16:
                    writer.Write(Convert.ToInt16(value));
                    break;
                case TypeCode.Int32:
                    writer.Write(Convert.ToInt32(value));
                    break;
                case TypeCode.Int64:
                    writer.Write(Convert.ToInt64(value));
                    break;
                case TypeCode.String:
                    // BinaryWriter prefixes the UTF-8 byte count as a 7-bit encoded length, so "é"
                    // becomes {2, 195, 169} and null, written as "", becomes {0}.
                    writer.Write((string)value ?? String.Empty);
                    break;
                default:
                    if (type == typeof(byte[]))
                    {
                        var bytes = (byte[])value ?? new byte[0];
                        // The length here is a 4-byte little-endian Int32, unlike a string's
                        // prefix, so {9} becomes {1, 0, 0, 0, 9}.
                        writer.Write(bytes.Length);
                        writer.Write(bytes);
                    }
                    else
                    {
                        WriteProperties(writer, value, type);
                    }
                    break;
            }
        }

        private static void WriteProperties(BinaryWriter writer, object value, Type type)
        {
            // The base type is written first, and the recursion stops at Object, whose BaseType is
            // null and which adds no properties.
            if (type.BaseType != null)
                WriteProperties(writer, value, type.BaseType);

            // DeclaredOnly takes each property only at the type that declares it, so inherited
            // ones are not written twice. Indexers are dropped because GetValue would need index
            // arguments. GetProperties alone promises no order, so MetadataToken fixes one. For a
            // response with code 5, error 0 and message "ok", this gives {5, 0, 0, 2, 111, 107}.
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(x => x.GetIndexParameters().Length == 0 && !x.IsDefined(typeof(IgnoreDataMemberAttribute), true))
                .OrderBy(x => x.MetadataToken);
            foreach (var property in properties)
                Write(writer, property.GetValue(value), property.PropertyType);
        }
    }
}
