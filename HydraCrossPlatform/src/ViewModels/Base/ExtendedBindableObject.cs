/*
 * Raises property-change notifications from a lambda that points at a property, so the property
 * name is taken from the expression tree rather than from a typed string. GetMemberInfo unwraps
 * the lambda body to find the member access and returns that member. RaisePropertyChanged then
 * passes the member's name to the BindableObject's OnPropertyChanged.
 */
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels.Base
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        /// <summary>
        /// Description for Raise Property Changed.
        /// </summary>
        /// <returns>The property changed.</returns>
        /// <param name="property">Property.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void RaisePropertyChanged<T>(Expression<System.Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Description for Get Member Info.
        /// </summary>
        /// <returns>The member info.</returns>
        /// <param name="expression">Expression.</param>
        private MemberInfo GetMemberInfo(Expression expression)
        {
            try
            {
                MemberExpression operand;
                LambdaExpression lambdaExpression = (LambdaExpression)expression;

                // A conversion node wraps the member access when the lambda's result type differs
                // from the property's type; the member access is its operand.
                if (lambdaExpression.Body is UnaryExpression)
                {
                    var unaryExpression = (UnaryExpression)lambdaExpression.Body;
                    operand = (MemberExpression)unaryExpression.Operand;
                }
                else
                    operand = (MemberExpression)lambdaExpression.Body;

                return operand.Member;
            }
            catch (System.Exception ex)
            {
                // Any expression that is not a lambda over a member access ends here: the stack
                // trace is logged and null is returned.
                DependencyService.Get<ILogger>().Error("AddZonePageViewModel", "SaveZone exception: " + ex.StackTrace);
                return null;
            }
        }
    }
}
