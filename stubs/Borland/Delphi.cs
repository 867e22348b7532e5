// Stand-in for Borland.Delphi, the Delphi for .NET runtime: only what JaltaRia calls.
using System;

namespace Borland.Delphi
{
    /// <summary>
    /// Win32's BOOL: one int, where any value but zero is True.
    /// </summary>
    public struct LongBool
    {
        public int Value;

        public static implicit operator bool(LongBool B)
        {
            return B.Value != 0;
        }
    }

    /// <summary>
    /// Names the enum whose members a set type holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class TSetElementTypeAttribute : Attribute
    {
        public readonly Type ElementType;

        public TSetElementTypeAttribute(Type AElementType)
        {
            ElementType = AElementType;
        }
    }

    /// <summary>
    /// Names the Delphi unit a class was declared in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TUnitNameAttribute : Attribute
    {
        public readonly string UnitName;

        public TUnitNameAttribute(string AUnitName)
        {
            UnitName = AUnitName;
        }
    }

    /// <summary>
    /// The class reference (Delphi's "class of"): the class it stands for and its parent's reference.
    /// </summary>
    public class __na21253d601aa31a4612b438b
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;
        protected internal __na21253d601aa31a4612b438b FClassParent;
    }
}

namespace Borland.Delphi.Units
{
    public sealed class System
    {
        /// <summary>
        /// The bytes as a string, one char per byte.
        /// </summary>
        public static string __n16eb5097114ff07bbe98cdfa(byte[] A)
        {
            return global::System.Text.Encoding.Latin1.GetString(A);
        }
    }
}
