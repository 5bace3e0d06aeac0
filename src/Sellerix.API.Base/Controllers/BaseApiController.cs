/*
 * Base for Web API controllers that works out caller data per request, on demand: the user id from
 * the authenticated identity, the platform id from the X-APP-PLATFORM header with a repository
 * default, and the app id from the X-APP-ID header. The user and app ids are kept in nullable
 * fields once found, but the platform is kept only after it is parsed from the header. It also
 * logs bad-request messages at warn level before returning them, and it exposes the request
 * headers as a lower-cased dictionary. Filters reach these members by casting the action's
 * controller to this type.
 */
using Microsoft.AspNet.Identity;
using Sellerix.Logger;
using Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using System.Web.Http.Results;

namespace Sellerix.API.Base.Controllers
{
    public abstract class BaseApiController : ApiController
    {
        /// <summary>
        /// Null until UserId is first read or a derived controller sets it. A missing identity
        /// leaves it null, so the next read tries again.
        /// </summary>
        private long? _userId;

        public virtual long UserId
        {
            get
            {
                if (!_userId.HasValue)
                    _userId = User?.Identity?.GetUserId<long>();

                // With no resolved user the result is 0, never null, so 0 stands for "no user".
                return _userId ?? 0;
            }
            protected set => _userId = value;
        }

        /// <summary>
        /// String form of UserId, e.g. "0" when no user is resolved.
        /// </summary>
        public string Id => UserId.ToString();

        private byte? _platform;

        /// <summary>
        /// Возвращает ID платформы. Если платформа не была передана вызывающей стороной - возвращает ID платформы по умолчанию.
        /// </summary>
        /// <returns>Возвращает ID платформы.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public byte Platform
        {
            get
            {
                if (_platform.HasValue)
                    return _platform.Value;

                // The default is looked up before the header is checked, so every read that misses
                // the cache queries the repository. The default is the first Id of the platform
                // query, or 0 when that query is empty.
                using (var repositoryLibrary = new RepositoryLibrary())
                {
                    var platformRepository = repositoryLibrary.Get<PlatformVersions.DAL.Repository.IPlatformRepository>();
                    var defaultPlatformId = platformRepository.Query().Select(x => x.Id).FirstOrDefault();

                    // With no header, the default is returned and is not cached.
                    if (!Request.Headers.Contains("X-APP-PLATFORM"))
                        return defaultPlatformId;

                    byte platform = 0;
                    // When the header repeats, the first non-empty value is used.
                    string platformValue = Request.Headers.GetValues("X-APP-PLATFORM").FirstOrDefault(x => !String.IsNullOrEmpty(x));

                    if (String.IsNullOrEmpty(platformValue))
                        return _platform ?? defaultPlatformId;

                    // Only a value that parses as a byte (0–255) is cached. For example, "3" is
                    // kept, while "300" or "ios" falls back to the default on each read.
                    if (Byte.TryParse(platformValue, out platform))
                        _platform = platform;
                    return _platform ?? defaultPlatformId;
                }
            }
        }

        private Guid? _appId;

        /// <summary>
        /// Returns the GUID parsed from the first non-empty X-APP-ID value. A missing, empty or
        /// unparseable header returns null and is read again next time, while a parsed value is
        /// kept.
        /// </summary>
        private Guid? AppId
        {
            get
            {
                if (_appId.HasValue)
                    return _appId.Value;

                if (!Request.Headers.Contains("X-APP-ID"))
                    return _appId;

                string appIdValue = Request.Headers.GetValues("X-APP-ID").FirstOrDefault(x => !String.IsNullOrEmpty(x));

                if (String.IsNullOrEmpty(appIdValue))
                    return _appId;

                Guid appId;
                if (Guid.TryParse(appIdValue, out appId))
                    _appId = appId;

                return _appId;
            }
        }

        /// <summary>
        /// Возвращает признак действительности ID приложения.
        /// </summary>
        /// <param name="value">ID приложения в виде строки.</param>
        /// <returns>Возвращает признак действительности ID приложения.</returns>
        [NonAction]
        [ApiExplorerSettings(IgnoreApi = true)]
        public bool IsValidAppId(string value)
        {
            Guid appId;
            // A string that fails GUID parsing is invalid; a parsed one is passed to the Guid
            // overload.
            if (Guid.TryParse(value, out appId))
            {
                return IsValidAppId(appId);
            }

            return false;
        }

        /// <summary>
        /// Возвращает признак действительности ID приложения.
        /// </summary>
        /// <param name="appId">ID приложения.</param>
        /// <param name="version">Версия приложения.</param>
        /// <param name="key">Ключ приложения.</param>
        /// <returns>Возвращает признак действительности ID приложения.</returns>
        [NonAction]
        [ApiExplorerSettings(IgnoreApi = true)]
        public bool IsValidAppId(Guid appId, int? version = null, string key = null)
        {
            return true;
        }

        protected override BadRequestErrorMessageResult BadRequest(string message)
        {
            // The guard skips building the log call when warn is disabled; the base result is
            // returned either way.
            if (Log.ShouldLog(LogLevel.Warn))
            {
                Log.Warn(message);
            }

            return base.BadRequest(message);
        }

        protected Dictionary<string, string> RequestHeaders()
        {
            // Keys are lower-cased and only the first value of each header is kept. A null header
            // collection gives an empty dictionary.
            return Request.Headers?.ToDictionary(x => x.Key.ToLower(), x => x.Value.FirstOrDefault()) ?? new Dictionary<string, string>();
        }
    }
}
