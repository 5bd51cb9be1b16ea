namespace Infusion.CommonUtilities.Helpers
{
    using System;

    public static class ExceptionHelper
    {
        /// <summary>The exception itself or the first inner exception of the type; null when none is.</summary>
        public static Exception GetException(Exception exception, Type type)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (type.IsInstanceOfType(current))
                {
                    return current;
                }
            }

            return null;
        }
    }
}
