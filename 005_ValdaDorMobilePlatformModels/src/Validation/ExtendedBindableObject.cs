/*
 * Lets bindable models raise property-change notifications from a lambda such as () => Value
 * instead of a string name. RaisePropertyChanged passes the lambda to getMemberInfo, which reads
 * the name of the accessed member, and hands that name to the inherited OnPropertyChanged.
 */
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.Validation
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        /// <summary>
        ///     Raises the property changed event.
        /// </summary>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <param name="property">The property.</param>
        public void RaisePropertyChanged<T>(Expression<System.Func<T>> property)
        {
            var name = getMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Only the last member is used, so () =&gt; a.b.c yields "c". A body that is neither a
        /// member access nor a unary conversion wrapping one throws InvalidCastException.
        /// </summary>
        private MemberInfo getMemberInfo(Expression expression)
        {
            var lambda = (LambdaExpression)expression;

            MemberExpression memberExpression;
            // The unary case covers a conversion wrapped around the member, such as a value-type
            // property read as object.
            if (lambda.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambda.Body;
            }

            return memberExpression.Member;
        }
    }
}
