#region using

using System;
using System.Reflection;

#endregion

namespace FenteLio
{
    public class ReflectionHelper
    {
        /// <summary>
        /// Invokes a static generic method.
        /// </summary>
        /// <param name="classThatContainsMethod">The class that contains the static generic method.</param>
        /// <param name="nameOfTheMethod">The name of the method.</param>
        /// <param name="genericTypes">The generic types.</param>
        /// <param name="inputParameters">The input parameters.</param>
        /// <returns>The method return.</returns>
        public object InvokeGenericMethod(Type classThatContainsMethod, string nameOfTheMethod, Type[] genericTypes,object[] inputParameters)
        {
            // GetMethod finds public methods by name alone, so an overloaded name throws
            // AmbiguousMatchException and an unknown one fails here. genericTypes must match the
            // method's type parameter count.
            MethodInfo mi = classThatContainsMethod.GetMethod(nameOfTheMethod).MakeGenericMethod(genericTypes);
            // The null target only works for static methods.
            return mi.Invoke(null, inputParameters);
        }
    }
}
