/*
 * An exception that carries only a message, raised for model validation failures.
 */
using System;

namespace Syranex.Ata.Spec.Exceptions
{
	public class ModelValidationException : Exception
	{
		public ModelValidationException(string message)
            : base(message)
        {

        }
	}
}
