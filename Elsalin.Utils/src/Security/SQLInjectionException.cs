/*
 * Thrown by SQLFilterModule and SQLSecurity.IsInject when input contains a blocked keyword or
 * character; it carries only a message.
 */
using System;

namespace Elsalin.Utils.Security
{
    /// <summary>
    /// Summary description for SQLInjectionException.
    /// </summary>
    public class SQLInjectionException : ApplicationException
    {
        public SQLInjectionException()
        { }
        public SQLInjectionException(string message)
            : base(message)
        { }
    }
}
