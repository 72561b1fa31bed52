// Stand-in for the property observation behind Prism's DelegateCommand.ObservesProperty (Prism.Commands).
// Written from this project's callers (e.g. () => Instruction, () => _activity.AquariusExecutorState).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Prism.Commands
{
    /// <summary>
    /// Follows a chain of members such as <c>this._activity.State</c>: listens to PropertyChanged of each
    /// object on the chain and calls the action when the last member, or any member before it, changes.
    /// </summary>
    internal sealed class PropertyObserver
    {
        private readonly MemberInfo _member;
        private readonly PropertyObserver _next;
        private readonly Action _action;
        private INotifyPropertyChanged _owner;

        private PropertyObserver(MemberInfo member, PropertyObserver next, Action action)
        {
            _member = member;
            _next = next;
            _action = action;
        }

        internal static void Observe(Expression body, Action action)
        {
            var members = new Stack<MemberInfo>();
            Expression current = body;
            while (current is MemberExpression memberExpression)
            {
                members.Push(memberExpression.Member);
                current = memberExpression.Expression;
            }

            if (members.Count == 0)
            {
                throw new NotSupportedException("Only member access expressions can be observed: " + body);
            }

            object root = current == null ? null : Expression.Lambda<Func<object>>(Expression.Convert(current, typeof(object))).Compile()();

            // Build the chain from the last member back to the first one.
            PropertyObserver first = null;
            foreach (MemberInfo member in members.ToArray().Reverse())
            {
                first = new PropertyObserver(member, first, action);
            }

            first.Subscribe(root);
        }

        private void Subscribe(object owner)
        {
            if (_owner != null)
            {
                _owner.PropertyChanged -= OnPropertyChanged;
            }

            _owner = owner as INotifyPropertyChanged;
            if (_owner != null)
            {
                _owner.PropertyChanged += OnPropertyChanged;
            }

            _next?.Subscribe(GetValue(owner));
        }

        private object GetValue(object owner)
        {
            bool isStatic = _member is FieldInfo field ? field.IsStatic : ((PropertyInfo)_member).GetGetMethod(true)?.IsStatic == true;
            if (owner == null && !isStatic)
            {
                return null;
            }

            return _member is FieldInfo fieldInfo ? fieldInfo.GetValue(owner) : ((PropertyInfo)_member).GetValue(owner, null);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _member.Name)
            {
                return;
            }

            _next?.Subscribe(GetValue(sender));
            _action();
        }
    }
}
