/*
 * Wraps a MethodInfo and reads its parameter list once at construction, so later reads of
 * Parameters need no further reflection.
 */
using System;
using System.Reflection;

namespace _selraLio.Reflection {
    public class CachedMethodInfo {
        public MethodInfo Method { get; private set; }
        public ParameterInfo[] Parameters { get; private set; }

        public CachedMethodInfo(MethodInfo method) {
            Method = method;
            Parameters = method.GetParameters();
        }

        /// <summary>
        /// Invoke wraps an exception thrown inside the method; Call rethrows the inner one, so
        /// callers catch the method's own error type.
        /// </summary>
        public object Call(object instance = null, object[] parameters = null) {
            try {
                return Method.Invoke(instance, parameters);
            } catch (Exception e) {
                if (e.InnerException == null)
                    throw;
                throw e.InnerException;
            }
        }
    }
}
