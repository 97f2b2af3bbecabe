// The in-game windows of J30–J36: war, theatres, peace, army, nuclear weapons, terrorism.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> WarWindows()
        {
            yield break;
        }
    }
}
