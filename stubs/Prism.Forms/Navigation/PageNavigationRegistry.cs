// Stands in for Prism's page registry (Prism.Forms): which page class a navigation name stands for.
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _byName = new Dictionary<string, Type>(StringComparer.Ordinal);
        private static readonly Dictionary<Type, string> _byType = new Dictionary<Type, string>();

        /// <summary>Registers (or re-registers) a name; the last registration wins.</summary>
        public static void Register(string name, Type pageType)
        {
            lock (_byName)
            {
                _byName[name] = pageType;
                _byType[pageType] = name;
            }
        }

        /// <summary>The page class registered under <paramref name="name"/>, or null.</summary>
        public static Type GetPageType(string name)
        {
            lock (_byName)
            {
                return name != null && _byName.TryGetValue(name, out Type type) ? type : null;
            }
        }

        /// <summary>The name a page class was registered under, or its class name.</summary>
        public static string GetPageName(Type pageType)
        {
            lock (_byName)
            {
                return _byType.TryGetValue(pageType, out string name) ? name : pageType.Name;
            }
        }
    }
}
