/*
 * Password strength ratings in steps of two from 0 to 12; a higher value means stronger.
 */
namespace Elsalin.Utils.Security
{
    public enum PasswordCheckResult
    {
        VeryWeak = 0,
        Weak = 2,
        Average = 4,
        Strong = 6,
        VeryStrong = 8,
        Secure = 10,
        VerySecure = 12
    }
}
