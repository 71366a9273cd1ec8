/*
 * Turns GraphQL filter arguments into LINQ expression trees over an entity type. GetArgumentFields
 * reads the raw argument values into per-field lists of BaseValue conditions, and GetExpression
 * folds those lists into one Func<TEntity, bool> predicate. Within a field, conditions are joined
 * by each later condition's Connector; field groups are then joined by the Connector of each
 * group's first condition. GetColumns builds a projection that copies only the named properties
 * into a new TEntity. The two Combine methods merge finished predicates by rebinding both bodies
 * to a single shared parameter.
 */
using EvveVex.GraphQL.Simplify.Exceptions;
using EvveVex.GraphQL.Simplify.Enumerators;
using EvveVex.GraphQL.Simplify.TypeValues;
using GraphQL.Execution;
using System.Linq.Expressions;

namespace EvveVex.GraphQL.Simplify.Queries
{
    /// <summary>
    /// Provide a expression factory.
    /// </summary>
    public static class ExpressionFactory
    {
        /// <summary>
        /// Joins two boolean expressions by a Statement connector; Or maps to Expression.Or, and
        /// any value other than And or Or falls back to AndAlso.
        /// </summary>
        private static BinaryExpression GetStatement(Statement connector, Expression left, Expression right)
        {
            return connector switch
            {
                Statement.And => Expression.AndAlso(left, right),
                Statement.Or => Expression.Or(left, right),
                _ => Expression.AndAlso(left, right)
            };
        }

        private static BinaryExpression GetOperation(Operation operation, Expression member, Expression constant)
        {
            // Operations without a case here fall back to equality.
            return operation switch
            {
                Operation.EqualTo => Expression.Equal(member, constant),
                Operation.Contains => ContainsExpression(contain: true, member, constant),
                Operation.NotContains => ContainsExpression(contain: false, member, constant),
                Operation.StartsWith => StartsWithExpression(startsWith: true, member, constant),
                Operation.NotStartsWith => StartsWithExpression(startsWith: false, member, constant),
                Operation.EndsWith => EndsWithExpression(endsWith: true, member, constant),
                Operation.NotEndsWith => EndsWithExpression(endsWith: false, member, constant),
                Operation.NotEqualTo => Expression.NotEqual(member, constant),
                Operation.GreaterThan => Expression.GreaterThan(member, constant),
                Operation.GreaterThanOrEqualTo => Expression.GreaterThanOrEqual(member, constant),
                Operation.LessThan => Expression.LessThan(member, constant),
                Operation.LessThanOrEqualTo => Expression.LessThanOrEqual(member, constant),
                Operation.IsNullOrWhiteSpace => IsNullOrWhiteSpaceExpression(member),
                _ => Expression.Equal(member, constant)
            };
        }

        /// <summary>
        /// Generate a <see cref="Expression"/> to filter the entity.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="arguments">Entity Fiels</param>
        public static Expression<Func<TEntity, bool>> GetExpression<TEntity>(this Dictionary<string, IEnumerable<BaseValue<object>>> arguments) where TEntity : class
        {
            // One parameter instance is shared by every member access, so all conditions refer to
            // the same lambda argument.
            var parameter = Expression.Parameter(typeof(TEntity), "entity");
            // The filter starts as an always-true comparison so an empty or null argument set
            // yields a lambda that matches every entity.
            var bodyExpression = Expression.Equal(Expression.Constant(true), Expression.Constant(true));

            if (arguments != null && arguments.Any())
            {
                var fields = new List<(BaseValue<object>, BinaryExpression)>();

                // Example: {"Name": [EqualTo "a", Contains "b" with Or], "Age": [GreaterThan 3
                // with And]} gives (Name == "a" Or Name.Contains("b")) AndAlso Age > 3.
                foreach (var argument in arguments)
                {
                    var field = argument.Key;

                    // Accumulates this field's conditions; firstValue keeps the first one so its
                    // Connector can later join the whole group to the groups before it.
                    BinaryExpression expressBody = null;
                    BaseValue<object> firstValue = null;

                    foreach (var arg in argument.Value)
                    {
                        // The dictionary key must name a property of TEntity, or
                        // Expression.Property throws.
                        var member = Expression.Property(parameter, field);

                        object newValue = null;

                        // Only types derived directly from Enum take this branch, so the value is
                        // parsed from its string form, which may be a member name or a number.
                        if(member.Type.BaseType != null && member.Type.BaseType.Equals(typeof(Enum)))
                        {
                            newValue = Enum.Parse(member.Type, $"{arg.Value ?? string.Empty}");
                        }
                        else 
                        {
                            // Convert.ChangeType needs the value to be convertible to the property
                            // type (its underlying type when nullable); a value that cannot be
                            // converted throws here rather than when the filter runs.
                            newValue = Convert.ChangeType(arg.Value, Nullable.GetUnderlyingType(member.Type) ?? member.Type); 
                        }

                        // The constant is typed as the property type, so a nullable property is
                        // compared with a nullable constant and the binary node's operand types
                        // match.
                        var constant = Expression.Constant(newValue, member.Type);

                        var body = GetOperation(arg.Operation, member, constant);

                        if (expressBody == null) {
                            firstValue = arg;
                            expressBody = body;
                        }
                        else {
                            // The first condition's Connector is not used inside its group; each
                            // later one decides how it joins the conditions before it.
                            expressBody = GetStatement(arg.Connector, expressBody, body);
                        }
                    }

                    if (firstValue != null && expressBody != null)
                    {
                        fields.Add((firstValue, expressBody));
                    }
                }

                // The first field group replaces the always-true start, so an Or on it cannot
                // match every entity.
                if (fields.Any())
                    bodyExpression = fields[0].Item2;

                // Groups are folded left to right, so a mix of And and Or is grouped by order, not
                // by precedence: A Or B AndAlso C becomes (A Or B) AndAlso C.
                foreach (var value in fields.Skip(1))
                {
                    bodyExpression = GetStatement(value.Item1.Connector, bodyExpression, value.Item2);
                }
            }

            // The body is compiled against the same parameter created above; a null or empty
            // argument set still gives a valid always-true lambda.
            var lambda = Expression.Lambda<Func<TEntity, bool>>(bodyExpression, parameter);

            return lambda;
        }

        /// <summary>
        /// Generate a <see cref="Expression"/> to filter the entity.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="fields">Entity Fiels</param>
        public static Expression<Func<TEntity, object>> GetColumns<TEntity>(this IEnumerable<string> fields)
        {
            var parameter = Expression.Parameter(typeof(TEntity), "entity");
            // Only public instance properties are candidates for the projection.
            var properties = typeof(TEntity).GetProperties();

            var memberBindings = new List<MemberBinding>();

            foreach (var field in fields)
            {
                // Field names match properties without regard to case; a name with no matching
                // property stops the whole projection with NoFieldFoundException.
                var column = properties.FirstOrDefault(x => x.Name.ToLower().Equals(field.ToLower())) ?? throw new NoFieldFoundException();
                var property = Expression.Property(parameter, field);
                memberBindings.Add(Expression.Bind(column, property));
            }

            // Builds new TEntity { P1 = entity.P1, ... }; this needs TEntity to have a
            // parameterless constructor, and properties not listed keep their default values.
            var newEntity = Expression.New(typeof(TEntity));
            var memberInit = Expression.MemberInit(newEntity, memberBindings.ToArray());

            var lambda = Expression.Lambda<Func<TEntity, object>>(memberInit, parameter);

            return lambda;
        }

        /// <summary>
        /// Return dictionary fields from arguments.
        /// </summary>
        /// <param name="arguments"></param>
        public static Dictionary<string, IEnumerable<BaseValue<object>>> GetArgumentFields(this IDictionary<string, ArgumentValue> arguments)
        {
            // Only fields whose argument is an array holding at least one dictionary entry end up
            // in the result; an empty or null input returns an empty dictionary.
            var fieldsCollection = new Dictionary<string, IEnumerable<BaseValue<object>>>();

            if (arguments != null)
            {
                foreach (var argument in arguments)
                {
                    var field = argument.Key;
                    var array = argument.Value.Value as Array;
                    var rangeFields = new List<BaseValue<object>>();

                    if (array == null)
                        continue;

                    foreach (var ob in array)
                    {
                        var dictionaryValues = ob as Dictionary<string, object>;

                        if (dictionaryValues == null)
                            continue;

                        // Each entry must carry operation, connector and value keys; the indexer
                        // throws KeyNotFoundException when one is absent.
                        var operation = (Operation)Convert.ChangeType(dictionaryValues["operation"], typeof(Operation));
                        var connector = (Statement)Convert.ChangeType(dictionaryValues["connector"], typeof(Statement));
                        var value = dictionaryValues["value"];

                        rangeFields.Add(new BaseValue<object>() { Connector = connector, Operation = operation, Value = value });
                    }

                    // A field with no usable entries is left out instead of being stored with an
                    // empty list, so GetExpression never sees an empty group from here.
                    if (rangeFields.Any())
                    {
                        fieldsCollection[field] = rangeFields;
                    }
                }
            }

            return fieldsCollection;
        }

        /// <summary>
        /// Merge two expression with and clausule.
        /// </summary>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        public static Expression<Func<T, bool>> CombineExpressionsWithAnd<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // A fresh parameter replaces each lambda's own parameter; without it the merged body
            // would refer to parameters the new lambda does not declare, and compiling it would
            // fail.
            var parameter = Expression.Parameter(typeof(T), "x");

            var parameterReplacer = new ReplaceParameterVisitor(expression1.Parameters[0], parameter);
            var replacedBody1 = parameterReplacer.Visit(expression1.Body);

            var replacer2 = new ReplaceParameterVisitor(expression2.Parameters[0], parameter);
            var replacedBody2 = replacer2.Visit(expression2.Body);

            // AndAlso short-circuits, so expression2's body is evaluated only when expression1's
            // body is true.
            var andExpression = Expression.AndAlso(replacedBody1, replacedBody2);

            var lambda = Expression.Lambda<Func<T, bool>>(andExpression, parameter);

            return lambda;
        }

        /// <summary>
        /// Merge two expression with 'or' clausule.
        /// </summary>
        /// <param name="expression1">The expression to add inta the clausule</param>
        /// <param name="expression2">The expression the will be added</param>
        public static Expression<Func<T, bool>> CombineExpressionsWithOr<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // Works like CombineExpressionsWithAnd, except for the operator used to join the two
            // rebound bodies.
            var parameter = Expression.Parameter(typeof(T), "x");

            var parameterReplacer = new ReplaceParameterVisitor(expression1.Parameters[0], parameter);
            var replacedBody1 = parameterReplacer.Visit(expression1.Body);

            var replacer2 = new ReplaceParameterVisitor(expression2.Parameters[0], parameter);
            var replacedBody2 = replacer2.Visit(expression2.Body);

            // OrElse short-circuits, so expression2's body is evaluated only when expression1's
            // body is false.
            var orExpression = Expression.OrElse(replacedBody1, replacedBody2);

            var lambda = Expression.Lambda<Func<T, bool>>(orExpression, parameter);

            return lambda;
        }

        #region private methods
        /// <summary>
        /// Calls the instance method string.Contains(string) on the member, so it applies only to
        /// string properties; comparing the result with the contain flag turns false into the
        /// negated form.
        /// </summary>
        private static BinaryExpression ContainsExpression(bool contain, Expression member, Expression constant)
        {
            var method = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) }) ?? throw new ArgumentNullException();
            var call = Expression.Call(member, method, constant);

            return Expression.Equal(call, Expression.Constant(contain));

        }

        /// <summary>
        /// Same pattern as ContainsExpression using string.StartsWith(string); startsWith false
        /// gives a not-starts-with test.
        /// </summary>
        private static BinaryExpression StartsWithExpression(bool startsWith, Expression member, Expression constant)
        {
            var method = typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) }) ?? throw new ArgumentNullException();
            var call = Expression.Call(member, method, constant);

            return Expression.Equal(call, Expression.Constant(startsWith));
        }

        /// <summary>
        /// Same pattern using string.EndsWith(string); endsWith false gives a not-ends-with test.
        /// </summary>
        private static BinaryExpression EndsWithExpression(bool endsWith, Expression member, Expression constant)
        {
            var method = typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) }) ?? throw new ArgumentNullException();
            var call = Expression.Call(member, method, constant);

            return Expression.Equal(call, Expression.Constant(endsWith));
        }

        /// <summary>
        /// Takes no constant, because the filter value plays no part in this test.
        /// </summary>
        private static BinaryExpression IsNullOrWhiteSpaceExpression(Expression member)
        {
            var method = typeof(string).GetMethod(nameof(string.IsNullOrWhiteSpace), new[] { typeof(string) }) ?? throw new ArgumentNullException();

            // IsNullOrWhiteSpace is static, so the member is passed as the argument rather than
            // used as the call target.
            var call = Expression.Call(method, member);

            return Expression.Equal(call, Expression.Constant(true));
        }
        #endregion
        #region private classes
        /// <summary>
        /// Rewrites every occurrence of one parameter node into another expression, so two lambda
        /// bodies can be merged under one parameter.
        /// </summary>
        private class ReplaceParameterVisitor(ParameterExpression oldParameter, Expression newExpression) : ExpressionVisitor
        {
            private readonly ParameterExpression _oldParameter = oldParameter ?? throw new ArgumentNullException("oldParameter");
            private readonly Expression _newExpression = newExpression ?? throw new ArgumentNullException("newExpression");

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matching is by node reference, so a different parameter that only shares the
                // same name and type is left untouched.
                return node == _oldParameter ? _newExpression : base.VisitParameter(node);
            }
        }
        #endregion
    }
}
