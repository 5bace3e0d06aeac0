/*
 * A row of the platforms table, holding only its byte id, which PlatformVersionsContext maps to
 * the column "id".
 */
namespace Sellerix.PlatformVersions.DAL.Models
{
    public class Platform
    {
        public byte Id { get; set; }
    }
}
