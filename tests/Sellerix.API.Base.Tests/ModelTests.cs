/*
 * Pins fixed values. FacebookUserViewModel and FacebookApp are parsed from Graph API-style JSON
 * and their Fields lists and ToString output are checked. ToBytes is checked for the exact bytes
 * of each kind of value it supports.
 */
using Newtonsoft.Json;
using Sellerix.API.Base.Helpers;
using Sellerix.ByteParser.DataTypes;
using System;
using System.Collections.Generic;
using Xunit;

namespace Sellerix.API.Base.Tests
{
    public class ModelTests
    {
        [Fact]
        public void FacebookModelsTakeAGraphApiAnswer()
        {
            var user = JsonConvert.DeserializeObject<FacebookUserViewModel>("{\"id\":\"10\",\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"name\":\"Ann Lee\",\"email\":\"ann@mail.test\"}");

            Assert.Equal("id,first_name,last_name,name,email", FacebookUserViewModel.Fields);
            // The picture URL is built from the parsed id "10".
            Assert.Equal("https://graph.facebook.com/10/picture?type=large", user.ImageUrl);
            Assert.Equal("Id=10, FirstName=Ann, LastName=Lee, UserName=Ann Lee, Email=ann@mail.test", user.ToString());
            Assert.Equal("id", FacebookApp.Fields);
            Assert.Equal("Id=3", JsonConvert.DeserializeObject<FacebookApp>("{\"id\":\"3\"}").ToString());
        }

        /// <summary>
        /// Each row holds a value, the declared type and the expected bytes, all little-endian: -2
        /// as a short is 0xFFFE, so {254, 255}, and 258 is 256 + 2, so {2, 1, 0, 0}.
        /// </summary>
        public static IEnumerable<object[]> Values => new[]
        {
            new object[] { true, typeof(bool), new byte[] { 1 } },
            new object[] { (byte)7, typeof(byte), new byte[] { 7 } },
            new object[] { (short)-2, typeof(short), new byte[] { 254, 255 } },
            new object[] { 258, typeof(int), new byte[] { 2, 1, 0, 0 } },
            new object[] { 1L, typeof(long), new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 } },
            new object[] { "é", typeof(string), new byte[] { 2, 195, 169 } },
            new object[] { null, typeof(string), new byte[] { 0 } },
            new object[] { new byte[] { 9 }, typeof(byte[]), new byte[] { 1, 0, 0, 0, 9 } }
        };

        [Theory]
        [MemberData(nameof(Values))]
        public void SerializerWritesEachKindOfValue(object value, Type type, byte[] expected)
        {
            Assert.Equal(expected, value.ToBytes(type));
        }
    }
}
