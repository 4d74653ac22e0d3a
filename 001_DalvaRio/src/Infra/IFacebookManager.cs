using System;
using DalvaRio.Models;

namespace DalvaRio.Infra
{
    /// <summary>
    /// Facebook sign-in: Login calls back with the signed-in user and a message (null user on failure).
    /// </summary>
    public interface IFacebookManager
    {
        void Login(Action<FacebookUser, string> onLoginComplete);
        void Logout();
    }
}
