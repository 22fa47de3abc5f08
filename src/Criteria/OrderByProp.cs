/*
 * Sorts the query produced by a wrapped criteria object by one property of T named at run time.
 * BuildQueryOver first lets the wrapped criteria build its query, then adds an OrderBy whose key
 * selector is assembled as an expression tree, so a LINQ provider can translate it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ASRepository.Impl;

namespace ASRepository.Criteria
{
    public class OrderByProp<T, Y> : ICriteria<T> where T : class
    {
        private ICriteria<T> _criteriaToOrder;
        /// <summary>
        /// There is one copy for each closed generic type; FirstOrDefault leaves it null when no
        /// zero-argument ToUpper is returned.
        /// </summary>
        private static readonly MethodInfo StringToUpper = 
            typeof(string).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
            .FirstOrDefault(mi => mi.Name == "ToUpper" &&
                mi.GetParameters().Length == 0);
 
        public OrderByProp(string propName, ICriteria<T> criteria)
        {
            _propName = propName;
            _criteriaToOrder = criteria;
        }

        private string _propName = string.Empty;

        private Type propertyType = typeof(Y);

        /// <summary>
        /// Example: with Y as int and propName "Age", the key is obj =&gt; (int)obj.Age.
        /// Expression.Property throws if T has no property of that name.
        /// </summary>
        public IQueryable<T> BuildQueryOver(IQueryable<T> queryableBase)
        {
            IQueryable<T> t = _criteriaToOrder.BuildQueryOver(queryableBase);
            var arg = Expression.Parameter(typeof(T), "obj");
            Expression e;
            
            // remove case sensitivity when ordering strings - all the strings in the data are pre-transformed to uppercase
            // so this doesn't materially impact the expression
            if (propertyType.Name == "String")
            {
                e = Expression.Convert(Expression.Property(arg, _propName), propertyType, StringToUpper);
            }
            else
            {
                e = Expression.Convert(Expression.Property(arg, _propName), propertyType);
            }
            
            var expr = Expression.Lambda<Func<T, Y>>(e, new ParameterExpression[] { arg });
            return t.OrderBy(expr);
        }
    }
}
