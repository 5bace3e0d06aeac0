/*
 * Serves platform queries from a PlatformVersionsContext that it is given and does not dispose;
 * RepositoryLibrary creates that context and disposes it.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.PlatformVersions.DAL.Models;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF.Repositories
{
    public class PlatformRepository : IPlatformRepository
    {
        private readonly PlatformVersionsContext _context;

        public PlatformRepository(PlatformVersionsContext context)
        {
            _context = context;
        }

        public IQueryable<Platform> Query()
        {
            // AsNoTracking makes the context keep no copy of the rows it returns, so repeated
            // reads build fresh entities and changes to them are never saved.
            return _context.Platforms.AsNoTracking();
        }
    }
}
