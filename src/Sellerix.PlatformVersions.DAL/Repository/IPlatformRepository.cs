/*
 * Read access to platforms as a query, so that callers can add filters and ordering before it
 * runs.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository
{
    public interface IPlatformRepository
    {
        IQueryable<Platform> Query();
    }
}
