// Stand-in for the maker's PWID library: the exceptions the PWID calls throw.
using System;

namespace PWID.Exceptions
{
    /// <summary>Base of the PWID exceptions.</summary>
    public class QuaneVelException : Exception
    {
        public QuaneVelException(string message) : base(message)
        {
        }
    }

    /// <summary>An internal call failed (returned null or false where it must not).</summary>
    public class QuaneVelExceptionInternalError : QuaneVelException
    {
        public QuaneVelExceptionInternalError(string message) : base(message)
        {
        }
    }

    /// <summary>The user cancelled the action.</summary>
    public class QuaneVelExceptionUserCancel : QuaneVelException
    {
        public QuaneVelExceptionUserCancel() : base("Action canceled by user.")
        {
        }
    }

    /// <summary>A handler of a validation event refused the action.</summary>
    public class QuaneVelExceptionValidCancel : QuaneVelException
    {
        public QuaneVelExceptionValidCancel() : base("Action canceled by validation.")
        {
        }
    }
}
