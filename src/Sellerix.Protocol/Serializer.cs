/*
 * Serializes through ObjectExtensions.ToBytes; since that is an extension method, a null value is
 * allowed and the declared type still picks the layout.
 */
using Sellerix.ByteParser.DataTypes;
using System;

namespace Sellerix.Protocol
{
    public static class Serializer
    {
        public static byte[] Serialize(object value, Type type)
        {
            return value.ToBytes(type);
        }
    }
}
