/*
 * Shape of a Facebook Graph user reply. The lowercase snake_case properties match the JSON field
 * names, and Fields joins those names into a comma-separated list for the request.
 */
#region

using System.Net.Http;

#endregion

namespace Sellerix.API.Base.Helpers
{
    public class FacebookUserViewModel
    {
        /// <summary>
        /// The names are constants fixed at compile time, so declaring them below this field does
        /// not leave Fields empty.
        /// </summary>
        public static readonly string Fields =
            $"{IdPropertyName},{FirstNamePropertyName},{LastNamePropertyName},{NamePropertyName},{EmailPropertyName}";

        private const string IdPropertyName = "id";
        private const string FirstNamePropertyName = "first_name";
        private const string LastNamePropertyName = "last_name";
        private const string NamePropertyName = "name";
        private const string EmailPropertyName = "email";

        public string id { get; set; }

        public string first_name { get; set; }

        public string last_name { get; set; }

        public string name { get; set; }

        public string email { get; set; }

        /// <summary>
        /// Built from id alone: an id of 42 puts 42 between the host and "/picture", and requests
        /// the large picture size.
        /// </summary>
        public string ImageUrl => $"https://graph.facebook.com/{id}/picture?type=large";

        public override string ToString()
        {
            return $"Id={id}, FirstName={first_name}, LastName={last_name}, UserName={name}, Email={email}";
        }
    }
}
