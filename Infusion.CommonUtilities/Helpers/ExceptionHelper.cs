/*
 * Finds an exception of the asked type in an exception chain, following each InnerException link
 * and, for a ReflectionTypeLoadException, searching each of its loader exceptions by recursion.
 */
namespace Infusion.CommonUtilities.Helpers
{
    using System;
    using System.Reflection;

    public static class ExceptionHelper
    {
        /// <summary>
        /// The exception itself or the first inner or type-loading exception of the type; null when none is.
        /// </summary>
        public static Exception GetException(Exception exception, Type type)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                // IsInstanceOfType also matches subclasses, so asking for GlobalException returns
                // a ValidationException found in the chain.
                if (type.IsInstanceOfType(current))
                {
                    return current;
                }

                var typeLoadException = current as ReflectionTypeLoadException;
                if (typeLoadException != null)
                {
                    // Each loader exception is searched along its own inner chain; a null entry
                    // returns null at once from the loop test, so the search goes on to the next.
                    foreach (Exception loaderException in typeLoadException.LoaderExceptions)
                    {
                        Exception found = GetException(loaderException, type);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }
    }
}
