/*
 * Internal exception that adds nothing to Exception and has only a parameterless constructor.
 */
using System;

namespace Bridador.BaseStat
{
    class CStatException : Exception
    {
        public CStatException()
            : base()
        {
        }
    }
}
