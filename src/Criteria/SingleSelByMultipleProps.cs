/*
 * Looks up the first object whose named properties all match the values at the same positions. The
 * predicate is built as in multi-property filtering, with one type-driven comparison per pair
 * joined by And. The query is then run at once with FirstOrDefault. The result is null when
 * nothing matches or when the names and values arrays differ in length.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;

namespace ASRepository.Criteria
{
    public class SingleSelByMultipleProps<T> : ISingleSelectCriteria<T> where T : class
    {
        private string[] _propsNames;
        private object[] _values;

        public SingleSelByMultipleProps(string[] propsNames, object[] values)
        {
            _propsNames = propsNames;
            _values = values;
        }

        public T BuildQueryOver(IQueryable<T> queryableBase)
        {
            // T is a reference type, so null serves as the not-found result.
            T returnObj = null;
            int length = _propsNames.Length;
            int valuesLength = _values.Length;
            // Mismatched array lengths skip the query entirely and return null.
            if (length == valuesLength)
            {
                var parameterExpression = Expression.Parameter(typeof(T), "obj");
                Expression lambExpression = null;
                for (int i = 0; i < length; i++)
                {
                    // Expression.Property throws ArgumentException if T has no property of this
                    // name, before any query runs.
                    MemberExpression lhsExpression = Expression.Property(parameterExpression, _propsNames[i]);
                    ConstantExpression rhsExpression = Expression.Constant(_values[i]);
                    Expression compareLambExpression = lhsExpression;
                    // Converting the property to the value's runtime type lets Equal compare two
                    // operands of one type; a null value leaves it unconverted.
                    if (_values[i] != null)
                    {
                        compareLambExpression = Expression.Convert(lhsExpression, _values[i].GetType());
                    }
                    BinaryExpression expressionPropVal;
                    // Ignore-case string match: string.Compare(prop, value, true) must return 0.
                    if (_values[i] is string)
                    {
                        expressionPropVal = Expression.Equal(
                                    Expression.Call(CompareStringIgnoreCase, compareLambExpression, rhsExpression,
                                        Expression.Constant(true)),
                                Expression.Constant(0));
                    }
                    else if (_values[i] is double || _values[i] is decimal || _values[i] is float)
                    {
                        // Here the property is cast to double and must fall strictly inside value
                        // ± EpsQueryWithFloat.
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
                    // Later pairs are added with And, so every pair must match for the object to
                    // be selected.
                    if (lambExpression == null)
                    {
                        lambExpression = expressionPropVal;
                    }
                    else
                    {
                        lambExpression = Expression.And(lambExpression, expressionPropVal);
                    }
                }
                var resultExpMask = Expression.Lambda<Func<T, bool>>(lambExpression, parameterExpression);
                // FirstOrDefault executes the query here, unlike the criteria that return
                // IQueryable; when several objects match, the source's order decides which one is
                // returned.
                returnObj = queryableBase.Where(resultExpMask).FirstOrDefault();
            }

            return returnObj;
        }

        /// <summary>
        /// Finds the static string.Compare(string, string, bool) overload used for the ignore-case
        /// match.
        /// </summary>
        private static readonly MethodInfo CompareStringIgnoreCase =
            typeof(string).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault(mi => mi.Name == "Compare" && mi.GetParameters().Length == 3 && mi.GetParameters()[2].ParameterType == typeof(bool));

    }
}
