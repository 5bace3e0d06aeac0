/*
 * Holds the id of a Facebook Graph object; Fields lists the field names to request, here only
 * "id".
 */
using System.Net.Http;

namespace Sellerix.API.Base.Helpers
{
    public class FacebookApp
    {
        public static readonly string Fields = $"{IdPropertyName}";
        private const string IdPropertyName = "id";

        public string id { get; set; }

        public override string ToString()
        {
            return $"Id={id}";
        }
    }
}
