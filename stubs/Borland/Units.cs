// Stand-in for the Borland.Vcl units whose class constructors JaltaRia runs first. Only Classes
// holds anything: RegisterComponents records, where the IDE's palette would, each page and the
// classes registered on it.
using System;
using System.Collections.Generic;

namespace Borland.Vcl.Units
{
    public sealed class Classes
    {
        public static readonly Dictionary<string, List<Type>> Palette = new Dictionary<string, List<Type>>();

        public static void RegisterComponents(string Page, Borland.Delphi.__na21253d601aa31a4612b438b[] ComponentClasses)
        {
            List<Type> PageClasses;
            if( ! ( Palette.TryGetValue(Page, out PageClasses) ) )
            {
                PageClasses = new List<Type>();
                Palette[Page] = PageClasses;
            };
            foreach (Borland.Delphi.__na21253d601aa31a4612b438b ComponentClass in ComponentClasses)
            {
                PageClasses.Add(Type.GetTypeFromHandle(ComponentClass.FInstanceTypeHandle));
            }
        }
    }

    public sealed class SysUtils { }
    public sealed class Math { }
    public sealed class Registry { }
    public sealed class Dialogs { }
    public sealed class Forms { }
    public sealed class Controls { }
    public sealed class DateUtils { }
    public sealed class Variants { }
    public sealed class Types { }
}
