// Stand-in for MapGIS: handles of objects, as the native interface passes them (IntPtr), and the object back from one.
using System;
using System.Collections.Generic;

namespace MapGIS
{
    /// <summary>Gives each object a handle and finds the object of a handle.</summary>
    public static partial class HandleTable
    {
        private static readonly Dictionary<IntPtr, WeakReference> s_dicObj = new Dictionary<IntPtr, WeakReference>();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, object> s_tblHandle = new System.Runtime.CompilerServices.ConditionalWeakTable<object, object>();
        private static long s_lNext;

        public static IntPtr Of(object obj)
        {
            lock (s_dicObj)
            {
                object h;
                if (!s_tblHandle.TryGetValue(obj, out h))
                {
                    h = new IntPtr(++s_lNext);
                    s_tblHandle.Add(obj, h);
                    s_dicObj[(IntPtr)h] = new WeakReference(obj);
                }
                return (IntPtr)h;
            }
        }

        public static object Get(IntPtr handle)
        {
            lock (s_dicObj)
            {
                WeakReference wr;
                return s_dicObj.TryGetValue(handle, out wr) ? wr.Target : null;
            }
        }
    }
}
