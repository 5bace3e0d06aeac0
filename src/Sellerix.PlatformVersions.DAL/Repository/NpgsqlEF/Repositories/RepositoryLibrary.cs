/*
 * Owns one PlatformVersionsContext and the repositories built on it, and hands them out by
 * interface type. Disposing the library disposes the shared context, and after that the
 * repositories can no longer query.
 */
using System;
using System.Collections.Generic;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF.Repositories
{
    public class RepositoryLibrary : IDisposable
    {
        private readonly PlatformVersionsContext _context = new PlatformVersionsContext();
        private readonly Dictionary<Type, object> _repositories;

        public RepositoryLibrary()
        {
            _repositories = new Dictionary<Type, object>
            {
                { typeof(IPlatformRepository), new PlatformRepository(_context) }
            };
        }

        public T Get<T>()
        {
            // Only IPlatformRepository is registered. Any other T, PlatformRepository included,
            // throws KeyNotFoundException.
            return (T)_repositories[typeof(T)];
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
