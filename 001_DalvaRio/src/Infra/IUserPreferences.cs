namespace DalvaRio.Infra
{
    /// <summary>
    /// Key/value preferences kept by the platform between runs. PutString with a null value removes the key.
    /// </summary>
    public interface IUserPreferences
    {
        string GetString(string key);
        void PutString(string key, string value);
        bool GetBool(string key);
        void PutBool(string key, bool value);
        int GetInt(string key);
        void PutInt(string key, int value);
        float GetFloat(string key);
        void PutFloat(string key, float value);
    }
}
