/*
 * Filters a query to objects whose named property matches any one of several values. Each value
 * gets the same type-driven comparison used for single values: ignore-case for strings, a
 * tolerance window for double, decimal and float, and plain equality otherwise. The comparisons
 * are joined with OrElse into one predicate. An empty array yields a filter that is always false,
 * so the query returns nothing.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;

namespace ASRepository.Criteria
{
    public class SelByPropValues<T, Y> : ICriteria<T>
    {
        private string _propName;
        /// <summary>
        /// Candidate values, each tested on its own, so a Y of object may mix strings, numbers and
        /// null.
        /// </summary>
        private Y[] _values;

        public SelByPropValues(string strPropName, Y[] values)
        {
            _propName = strPropName;
            _values = values;
        }

        public IQueryable<T> BuildQueryOver(IQueryable<T> queryableBase)
        {
            var parameterExpression = Expression.Parameter(typeof(T), "obj");
            Expression filterExpression = null;
            for (int i = 0; i < _values.Length; i++)
            {
                //x => x.PropValueName == PropValue
                MemberExpression lhsExpression = Expression.Property(parameterExpression, _propName);
                ConstantExpression rhsExpression = Expression.Constant(_values[i]);
                Expression compareLambExpression = lhsExpression;
                // The conversion follows each element's own runtime type, so elements of different
                // types convert the property differently.
                if (_values[i] != null)
                {
                    compareLambExpression = Expression.Convert(lhsExpression, _values[i].GetType());
                }

                BinaryExpression expressionPropVal;
                // An ignore-case compare equal to zero counts as a match, so "Abc" in the array
                // finds "ABC".
                if (_values[i] is string)
                {
                    expressionPropVal = Expression.Equal(
                                Expression.Call(CompareStringIgnoreCase, compareLambExpression, rhsExpression,
                                    Expression.Constant(true)),
                                Expression.Constant(0));
                }
                else if (_values[i] is double || _values[i] is decimal || _values[i] is float)
                {
                    // This value matches when the property, cast to double, lies strictly within
                    // EpsQueryWithFloat of it on either side.
                    double dblValue = Convert.ToDouble(_values[i]);
                    // compared as doubles, whatever the numeric type of the value
                    compareLambExpression = Expression.Convert(lhsExpression, typeof(double));
                    var rhsLeftPartExpr = Expression.Constant(dblValue - ASRepositoryUtils.EpsQueryWithFloat);
                    var rhsRightPartExpr = Expression.Constant(dblValue + ASRepositoryUtils.EpsQueryWithFloat);
                    var lhsLeftPartExpr = Expression.LessThan(
                                rhsLeftPartExpr,
                                compareLambExpression);
                    var lhsRightPartExpr = Expression.LessThan(
                                compareLambExpression,
                                rhsRightPartExpr);
                    expressionPropVal = Expression.And(
                        lhsLeftPartExpr,
                        lhsRightPartExpr);
                }
                else
                {
                    expressionPropVal = Expression.Equal(compareLambExpression, rhsExpression);
                }

                // For {1, 2, 3} the body becomes ((p == 1 OrElse p == 2) OrElse p == 3); evaluated
                // in memory, OrElse stops at the first match.
                if (filterExpression == null)
                {
                    filterExpression = expressionPropVal;
                }
                else
                {
                    filterExpression = Expression.OrElse(filterExpression, expressionPropVal);
                 
                }
            }
            // no values: no object has one of them
            var resultExpMask = Expression.Lambda<Func<T, bool>>(filterExpression ?? Expression.Constant(false), parameterExpression);
            return queryableBase.Where(resultExpMask);
        }

        /// <summary>
        /// Finds the static string.Compare(string, string, bool) overload used for the ignore-case
        /// match.
        /// </summary>
        private static readonly MethodInfo CompareStringIgnoreCase =
            typeof(string).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault(mi => mi.Name == "Compare" && mi.GetParameters().Length == 3 && mi.GetParameters()[2].ParameterType == typeof(bool));

    }
}
