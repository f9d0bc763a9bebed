using System;
using System.Dynamic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Utilizr.Win
{
    /// <summary>
    /// Late-bound wrapper of a COM object: members are called by name, COM objects returned are
    /// wrapped too, and Dispose releases the object.
    /// </summary>
    public class COMObject : DynamicObject, IDisposable
    {
        private object _instance;

        public COMObject(object instance)
        {
            // Unwraps a wrapper so calls never pass through two layers. Both then share one COM
            // object, and disposing either releases it for both.
            _instance = instance is COMObject wrapper ? wrapper._instance : instance;
        }

        /// <summary>
        /// Creates the COM class registered under the ProgID.
        /// </summary>
        public static dynamic CreateObject(string progId)
        {
            // Throws when the ProgID is not registered instead of returning null.
            var type = Type.GetTypeFromProgID(progId, true);
            return new COMObject(Activator.CreateInstance(type));
        }

        private static object Wrap(object value)
        {
            // Returned COM objects are wrapped and are the caller's to dispose. Other values and
            // null pass through as they are.
            return value != null && Marshal.IsComObject(value) ? new COMObject(value) : value;
        }

        private static object[] Unwrap(object[] args)
        {
            // A null argument array becomes empty, and wrappers are replaced by the COM objects
            // they hold.
            var result = new object[args?.Length ?? 0];
            for (int i = 0; i < result.Length; i++)
                result[i] = args[i] is COMObject c ? c._instance : args[i];
            return result;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Always true: a missing member fails inside InvokeMember with its own exception, not
            // a binder error.
            result = Wrap(_instance.GetType().InvokeMember(binder.Name, BindingFlags.GetProperty, null, _instance, null));
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            _instance.GetType().InvokeMember(binder.Name, BindingFlags.SetProperty, null, _instance, Unwrap(new[] { value }));
            return true;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = Wrap(_instance.GetType().InvokeMember(binder.Name, BindingFlags.InvokeMethod, null, _instance, Unwrap(args)));
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            // Indexing goes through the Item property, the usual COM collection indexer.
            result = Wrap(_instance.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, _instance, Unwrap(indexes)));
            return true;
        }

        public void Dispose()
        {
            var instance = _instance;
            // Cleared before releasing, so a second Dispose does nothing.
            _instance = null;
            if (instance != null && Marshal.IsComObject(instance))
                Marshal.FinalReleaseComObject(instance);
        }
    }
}
