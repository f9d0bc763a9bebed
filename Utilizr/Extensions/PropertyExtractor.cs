using System;
using System.Linq.Expressions;

namespace Utilizr.Extensions
{
    public static class PropertyExtractor
    {
        /// <summary>
        /// The name of the property the expression reads: () => SearchTerm gives "SearchTerm".
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("The expression does not read a property", nameof(propertyExpression));
        }
    }
}
