namespace Infusion.CommonUtilities.Exceptions
{
    using System;

    /// <summary>
    /// Base of the exceptions the server raises for the client to show as a message of their own,
    /// rather than as an unexpected fault.
    /// </summary>
    public class GlobalException : Exception
    {
        public GlobalException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The user's session has ended; the user signs in again.</summary>
    public class SessionTimeoutException : GlobalException
    {
        public SessionTimeoutException(string message) : base(message) { }
    }

    /// <summary>The user may not do what was asked.</summary>
    public class SecurityException : GlobalException
    {
        public SecurityException(string message) : base(message) { }
    }

    /// <summary>What was entered breaks a business rule.</summary>
    public class ValidationException : GlobalException
    {
        public ValidationException(string message) : base(message) { }
    }

    /// <summary>The record is held by another user.</summary>
    public class RecordLockException : GlobalException
    {
        public RecordLockException(string message) : base(message) { }
    }

    /// <summary>The licence has lapsed and runs in its grace period.</summary>
    public class LicenceGraceException : GlobalException
    {
        public LicenceGraceException(string message) : base(message) { }
    }

    /// <summary>The licence allows reading only.</summary>
    public class LicenceReadOnlyException : GlobalException
    {
        public LicenceReadOnlyException(string message) : base(message) { }
    }
}
