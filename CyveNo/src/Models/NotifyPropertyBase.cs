/*
 * Supplies property change notification by name, plus an extension that takes the name from a
 * lambda such as x => x.IsChecked, so callers can raise the event without string literals.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CyveNo.Models
{
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        public void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public static class NotifyPropertyBaseEx
    {
        public static void SetProperty<T, U>(this T tvm, Expression<Func<T, U>> expre)
            where T : NotifyPropertyBase, new()
        {
            string propertyName = CommonFun.GetPropertyName(expre);

            tvm.OnPropertyChanged(propertyName);
        }
    }

    public class CommonFun
    {
        public static string GetPropertyName<T, U>(Expression<Func<T, U>> expr)
        {
            string name = "";

            if(expr.Body is MemberExpression)
            {
                name = (expr.Body as MemberExpression).Member.Name;
            }
            else if(expr.Body is UnaryExpression)
            {
                // A UnaryExpression appears when the property value is converted, such as a value
                // type boxed to object, so the member sits in its operand; any other shape leaves
                // the name empty, which WPF bindings treat as all properties changed.
                name = ((expr.Body as UnaryExpression).Operand as MemberExpression).Member.Name;
            }

            return name;
        }
    }
}
