// Stand-in for a sign-in service, which the example can't have: a message handler that signs the request's user
// in with the id given in the request header X-USER-ID, as the identity's NameIdentifier claim.
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace SignIn
{
    public class SignInHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Headers.Contains("X-USER-ID"))
            {
                var claim = new Claim(ClaimTypes.NameIdentifier, request.Headers.GetValues("X-USER-ID").First());
                request.GetRequestContext().Principal = new ClaimsPrincipal(new ClaimsIdentity(new[] { claim }, "SignIn"));
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
