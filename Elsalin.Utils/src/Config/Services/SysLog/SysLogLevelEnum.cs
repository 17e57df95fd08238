/*
 * Log levels where a lower number is more severe, from Fatal 1 to Debug 5.
 */
namespace Elsalin.Utils.Config.Services.SysLog
{
    public enum SysLogLevelEnum
    {
        Fatal = 1,
        Error = 2,
        Warn = 3,
        Info = 4,
        Debug = 5
    };
}
