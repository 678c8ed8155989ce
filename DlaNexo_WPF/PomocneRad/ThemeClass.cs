/*
 * Pairs a menu caption with a Telerik theme. ListaTheme is one static list of five entries, built
 * once when the class is first used, so every read returns the same theme objects.
 */
using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace PomocneRad
{
    /// <summary>
    /// Motyw Telerika pod nazwą pokazywaną w menu; ListaTheme to motywy do wyboru.
    /// </summary>
    public class ThemeClass
    {
        public string Name { get; set; }
        public Theme Theme { get; set; }

        public static List<ThemeClass> ListaTheme { get; } = new List<ThemeClass>
        {
            new ThemeClass { Name = "Office Black", Theme = new Office_BlackTheme() },
            new ThemeClass { Name = "Office Blue", Theme = new Office_BlueTheme() },
            new ThemeClass { Name = "Office Silver", Theme = new Office_SilverTheme() },
            new ThemeClass { Name = "Windows 7", Theme = new Windows7Theme() },
            new ThemeClass { Name = "Windows 8", Theme = new Windows8Theme() }
        };
    }
}
