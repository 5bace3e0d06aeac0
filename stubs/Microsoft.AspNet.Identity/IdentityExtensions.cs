// Stand-in for the package Microsoft.AspNet.Identity, which is not served here: only the member that
// Sellerix.API.Base calls. It reads the signed-in user's id from the identity's NameIdentifier claim.
using System;
using System.Globalization;
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        /// <summary>
        /// A null identity gives default(T) here; the library throws ArgumentNullException.
        /// </summary>
        public static T GetUserId<T>(this IIdentity identity) where T : IConvertible
        {
            var claim = (identity as ClaimsIdentity)?.FindFirst(ClaimTypes.NameIdentifier);
            return claim == null ? default(T) : (T)Convert.ChangeType(claim.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
