/*
 * Reads and writes typed values in one private SharedPreferences file named by the constant below,
 * reopening it on every call. Each Put method commits its single change at once, and each Get
 * method returns a fixed default when the key is missing.
 */
using System.Text;
using DalvaRio.Infra;
using Android.App;
using Android.Content;

namespace DalvaRio.Droid.Infra
{
    public class UserPreferences : IUserPreferences
    {
        /// <summary>
        /// Changing this name points every method at a different file, so values stored earlier are
        /// no longer found.
        /// </summary>
        private const string name = "MySaudeApp";

        public string GetString(string key)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            // Missing keys give null, so callers must handle it.
            return preferences.GetString(key, null);
        }

        public void PutString(string key, string value)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutString(key, value);
            // Commit writes synchronously and returns whether it succeeded; the result is ignored
            // here.
            editor.Commit();
        }

        public bool GetBool(string key)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            // Missing keys give false; reading a key that was stored as another type throws from
            // Android's preferences.
            return preferences.GetBoolean(key, false);
        }

        public void PutBool(string key, bool value)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        public int GetInt(string key)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            // Missing keys give 0, so a stored 0 and an absent key look the same.
            return preferences.GetInt(key, 0);
        }

        public void PutInt(string key, int value)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutInt(key, value);
            editor.Commit();
        }

        public float GetFloat(string key)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            // Missing keys give 0f.
            return preferences.GetFloat(key, 0);
        }

        public void PutFloat(string key, float value)
        {
            ISharedPreferences preferences = Application.Context.GetSharedPreferences(name, FileCreationMode.Private);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.PutFloat(key, value);
            editor.Commit();
        }
    }
}
