// The in-game windows of J15–J22: economy, taxes, debt, industry, elections, riots, separatism, relations.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> CountryWindows()
        {
            yield break;
        }
    }
}
