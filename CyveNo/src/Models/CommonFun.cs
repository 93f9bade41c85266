/*
 * Provides property-change notification for models that derive from NotifyPropertyBase. The
 * SetProperty extension takes a lambda such as x => x.IsChecked, turns it into the name
 * "IsChecked" through CommonFun.GetPropertyName, and raises PropertyChanged with that name on the
 * given instance.
 */
using IModelDataHandle;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CyveNo.Models
{
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性通知
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so raising it without this check would
            // throw.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public static class NotifyPropertyBaseEx
    {
        //通过扩展方法返回属性名称
        public static void SetProperty<T, U>(this T tvm, Expression<Func<T, U>> expre) where T : NotifyPropertyBase, new()
        {
            //调用获取属性名称的方法
            var proName = CommonFun.GetPropertyName(expre);
            //触发属性名的修改
            tvm.OnPropertyChanged(proName);
        }
    }

    public class CommonFun
    {
        /// <summary>
        /// 返回属性名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static string GetPropertyName<T, U>(Expression<Func<T, U>> expr)
        {
            string proName = "";

            // A lambda whose result type differs from the property's, such as a value-type
            // property boxed to object, arrives wrapped in a Convert UnaryExpression whose operand
            // holds the member. Any other body shape, such as a method call, yields an empty name.
            if (expr.Body is MemberExpression)
            {
                proName = (expr.Body as MemberExpression).Member.Name;
            }
            else if (expr.Body is UnaryExpression)
            {
                proName = ((expr.Body as UnaryExpression).Operand as MemberExpression).Member.Name;
            }

            return proName;
        }
    }
}
