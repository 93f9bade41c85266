using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CyveNo.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 当前控件
        /// </summary>
        private CommonBase _myBase;

        /// <summary>
        /// 当前控件
        /// </summary>
        public CommonBase MyBase
        {
            get { return _myBase; }
            set { _myBase = value; OnPropertyChanged(() => MyBase); }
        }

        #region Display Name

        /// <summary>
        /// Returns the user-friendly name of this object.
        /// Child classes can set this property to a new value,
        /// or override it to determine the value on-demand.
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        #endregion DisplayName

        protected ViewModelBase()
        {
        }

        /// <summary>
        /// The lambda body must be a plain member access: () =&gt; this.FunType raises "FunType".
        /// Any other body fails the cast in GetPropertyName.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> action)
        {
            var propertyName = GetPropertyName(action);
            OnPropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that an unsubscribe between the null check and the call cannot
            // leave a null handler.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler.Invoke(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Dispose only forwards to OnDispose. There is no finalizer, so cleanup happens only
            // when a caller disposes.
            OnDispose();
        }

        /// <summary>
        /// 在子项中重写此方法，完成针对非托管资源的释放
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        public virtual void OnLoaded(object sender)
        {
        }
    }
}
