/*
 * Exception with the two usual constructors: one without a message, and one passing an optional
 * message to the base.
 */
using System;

namespace EvraNix.DirectConnect
{
    public class InvalidResultWhenTryingToGetRequiredType : Exception
    {
        public InvalidResultWhenTryingToGetRequiredType()
        {
        }

        public InvalidResultWhenTryingToGetRequiredType(string? message) : base(message)
        {
        }
    }
}
