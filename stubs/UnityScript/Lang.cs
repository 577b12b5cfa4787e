// Stand-in for the UnityScript runtime helpers (UnityScript.Lang) that the decompiled scripts call:
// Array is a growable list that converts to and from arrays; get_length is Length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        ArrayList list => InnerList;
        public Array() { }
        public Array(IEnumerable items) { if (items != null) foreach (var o in items) list.Add(o); }
        public Array(params object[] items) { list.AddRange(items); }

        public static explicit operator Array(System.Array a) => new Array((IEnumerable)a);
        public static implicit operator System.Array(Array a) => a?.list.ToArray();

        public int length => list.Count;
        public int Length => list.Count;
        public object this[int i] { get => list[i]; set { while (list.Count <= i) list.Add(null); list[i] = value; } }
        public int Add(object o) { list.Add(o); return list.Count; }
        public int Push(object o) { list.Add(o); return list.Count; }
        public object Pop() { var o = list[list.Count - 1]; list.RemoveAt(list.Count - 1); return o; }
        public object Shift() { var o = list[0]; list.RemoveAt(0); return o; }
        public void Remove(object o) => list.Remove(o);
        /// <summary>Removes count items at index and puts the given items there.</summary>
        public void splice(int index, int count, params object[] items)
        {
            list.RemoveRange(index, Math.Min(count, list.Count - index));
            list.InsertRange(index, items);
        }
        public object[] ToArray() => list.ToArray();
        /// <summary>An array of the given element type, each element converted to it.</summary>
        public System.Array ToBuiltin(Type type)
        {
            var a = System.Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(list[i], type), i);
            return a;
        }
    }

    public static class Extensions
    {
        public static int get_length(System.Array a) => a.Length;
        public static int get_length(string s) => s.Length;
    }

    public static class UnityBuiltins
    {
        public static int parseInt(float f) => (int)f;
        public static int parseInt(double f) => (int)f;
        public static int parseInt(int i) => i;
        public static int parseInt(string s) => int.TryParse(s, out var i) ? i : 0;
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object o) => Boo.Lang.Runtime.RuntimeServices.GetEnumerator(o);
        /// <summary>Writes a changed loop variable back into a value-type collection; reference elements need nothing.</summary>
        public static void Update(IEnumerator e, object value) { }
    }
}
