/*
 * Wraps a typed fault value in an exception. The non-generic base lets callers catch any fault and
 * read its data as an object without knowing the data type.
 */
using System;

namespace EvraNix.DirectConnect
{
    public abstract class FaultException : Exception
    {
        protected internal abstract object GetFaultData();
    }

    public class FaultException<TData> : FaultException
    {
        public TData Data { get; init; }

        protected internal override object GetFaultData()
        {
            return Data;
        }

        public FaultException(TData data)
        {
            this.Data = data;
        }


    }
}
