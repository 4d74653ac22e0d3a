// Stands in for Prism.Navigation.NavigationParameters / INavigationParameters (Prism.Forms): the values handed between pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        object this[string key] { get; }

        T GetValue<T>(string key);
    }

    /// <summary>
    /// A list of key/value pairs. Keys may repeat or be null; a lookup returns the first match, and a missing key reads null.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        /// <summary>A copy of <paramref name="parameters"/> (entries only; the navigation mode is set by the navigation).</summary>
        internal NavigationParameters(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            if (parameters != null)
            {
                _entries.AddRange(parameters);
            }
        }

        /// <summary>Set by the navigation service: New going forward, Back going back.</summary>
        internal NavigationMode NavigationMode { get; set; } = NavigationMode.New;

        public object this[string key]
        {
            get
            {
                foreach (var entry in _entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                    {
                        return entry.Value;
                    }
                }
                return null;
            }
        }

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            foreach (var entry in _entries)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The first value under <paramref name="key"/> as a <typeparamref name="T"/>; default when missing, null or not convertible.</summary>
        public T GetValue<T>(string key)
        {
            return Convert<T>(this[key]);
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T typed)
            {
                return typed;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum)
                {
                    if (value is string text)
                    {
                        return (T)Enum.Parse(target, text, true);
                    }
                    return (T)Enum.ToObject(target, value);
                }
                if (value is IConvertible)
                {
                    return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
            return default(T);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>"" when nothing was added, otherwise a query string "?key=value&amp;...".</summary>
        public override string ToString()
        {
            if (_entries.Count == 0)
            {
                return string.Empty;
            }
            var query = new StringBuilder();
            foreach (var entry in _entries)
            {
                query.Append(query.Length == 0 ? "?" : "&");
                query.Append(Uri.EscapeDataString(entry.Key ?? string.Empty));
                query.Append('=');
                query.Append(Uri.EscapeDataString(entry.Value?.ToString() ?? string.Empty));
            }
            return query.ToString();
        }
    }

    public static class INavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return (parameters as NavigationParameters)?.NavigationMode ?? NavigationMode.New;
        }
    }
}
