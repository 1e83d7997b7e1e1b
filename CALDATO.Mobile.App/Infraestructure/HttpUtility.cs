/*
 * Turns a URI query into a dictionary of unescaped names and values. Pieces without exactly one
 * '=' are dropped, so ?a=1&b&c=x=y gives only a=1, and a repeated name makes ToDictionary throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDATO.Mobile.App.Infraestructure
{
    public static class HttpUtility
    {
        public static Dictionary<string, string> ParseQueryString(Uri uri)
        {
            return uri.Query.Substring(uri.Query.IndexOf('?') + 1).Split('&')
                .Select(o => o.Split('='))
                .Where(items => items.Count() == 2)
                .ToDictionary(
                    pair => Uri.UnescapeDataString(pair[0]),
                    pair => Uri.UnescapeDataString(pair[1])
                );
        }
    }
}
