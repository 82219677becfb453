/*
 * Collects an exception and its chain of inner exceptions into a stack, so a caller that pops it
 * sees the innermost exception first.
 */
using System;
using System.Collections.Generic;

namespace Syranex.Logging.Basic
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        ///     Returns the stack of the exception and its inner exceptions.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        internal static Stack<Exception> GetExceptionStack(this Exception exception)
        {
            if(exception == null)
                throw new ArgumentNullException(nameof(exception));

            var exceptions = new Stack<Exception>();
            var currentException = exception;
            while(currentException != null)
            {
                // Pushing from the outermost down leaves the innermost on top: for A wrapping B
                // wrapping C, the pops return C, B, A.
                exceptions.Push(currentException);
                currentException = currentException.InnerException;
            }
            return exceptions;
        }
    }
}
