/*
 * Returns the first object whose one named property matches a given value, or the default of T
 * when none does. The property name is held as an object and turned into a string with ToString
 * when the query is built. The comparison follows the value's runtime type: ignore-case for
 * strings, a strict window of EpsQueryWithFloat on either side for double, decimal and float, and
 * equality otherwise.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;


namespace ASRepository.Criteria
{
    public class SingleSelByPropValue<T, Y> : ISingleSelectCriteria<T>
    {
        /// <summary>
        /// Any object whose ToString gives the property name; a null here makes BuildQueryOver
        /// throw at the ToString call.
        /// </summary>
        private object _propName;
        private Y _value;

        public object PropName
        {
            get
            {
                return _propName;
            }

            set
            {
                _propName = value;
            }
        }
        public Y Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        public SingleSelByPropValue(object strPropName, Y value)
        {
            _propName = strPropName;
            _value = value;
        }

        public T BuildQueryOver(IQueryable<T> queryableBase)
        {
            var parameterExpression = Expression.Parameter(typeof(T), "obj");
            //x => x.PropValueName == PropValue
            MemberExpression lhsExpression = Expression.Property(parameterExpression, _propName.ToString());
            Expression compareLambExpression = lhsExpression;
            // Casting the property to the value's runtime type keeps both sides of Equal the same
            // type; a null value compares the raw property.
            if (_value != null)
            {
                compareLambExpression = Expression.Convert(lhsExpression, _value.GetType());
            }

            ConstantExpression rhsExpression = Expression.Constant(_value);
            BinaryExpression expressionPropVal;
            // Strings count as equal when string.Compare with ignoreCase true returns 0.
            if (_value is string)
            {
                expressionPropVal = Expression.Equal(
                                    Expression.Call(CompareStringIgnoreCase, compareLambExpression, rhsExpression,
                                        Expression.Constant(true)),
                                Expression.Constant(0));
            }
            else if (_value is double || _value is decimal || _value is float)
            {
                // The property is cast to double and matches when it lies strictly between value -
                // eps and value + eps.
                double dblValue = Convert.ToDouble(_value);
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

            var resultExpMask = Expression.Lambda<Func<T, bool>>(expressionPropVal, parameterExpression);
            // T has no class constraint, so a miss returns default(T), which is null only for
            // reference types.
            return queryableBase.Where(resultExpMask).FirstOrDefault();
        }

        /// <summary>
        /// Finds the static string.Compare(string, string, bool) overload used for the ignore-case
        /// match.
        /// </summary>
        private static readonly MethodInfo CompareStringIgnoreCase =
            typeof(string).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault(mi => mi.Name == "Compare" && mi.GetParameters().Length == 3 && mi.GetParameters()[2].ParameterType == typeof(bool));

    }
}
