using System;
using DalvaRio.Models;

namespace DalvaRio.Infra
{
    /// <summary>
    /// Google sign-in: Login calls back with the signed-in user and a message (null user on failure).
    /// </summary>
    public interface IGoogleManager
    {
        void Login(Action<GoogleUser, string> onLoginComplete);
        void Logout();
    }
}
