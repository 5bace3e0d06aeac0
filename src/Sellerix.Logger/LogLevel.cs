/*
 * Levels that Log.ShouldLog tells apart; it treats any value other than Debug and Warn as Error.
 */
namespace Sellerix.Logger
{
    public enum LogLevel
    {
        Debug,
        Warn,
        Error
    }
}
