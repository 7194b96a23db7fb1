/*
 * Explicit status codes for a search plugin; RUNNING is 0 and so the default.
 */
namespace SearchMusic
{
    public enum EPluginStatus { RUNNING = 0, COMPLETED = 1, CANCELED = 2, FAILED = 3 };
}
