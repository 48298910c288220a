using System;
using System.Linq.Expressions;

namespace ThriftToWebService.Database.NHibernate.Mappings.Helper
{
    public class PropertyNameHelper
    {
        /// <summary>
        /// Get property name from it's expression.
        /// </summary>
        /// <typeparam name="T">The return property type.</typeparam>
        /// <param name="propertyExpression">The expression containing property name.</param>
        /// <returns>The property name</returns>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a plain member-access lambda works; () => new ThriftFile().Service yields
            // "Service", and any other body throws NullReferenceException.
            return ((propertyExpression.Body as MemberExpression).Member.Name);
        }
    }
}
