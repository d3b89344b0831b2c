// Stand-in for the sign-in service's client (IntegrateID): no account service can be reached
// here, so Login signs the present OS user in with a newly generated token.
namespace Privilge.IntegrateEvritraID
{
    using System;
    using System.IO;

    public class IntegrateID
    {
        private static readonly IntegrateID instance = new IntegrateID();

        public delegate void loginDelegate(string nick, MemoryStream ms, string activity);

        public event loginDelegate OnLogin;

        public event EventHandler OnLogout;

        public bool IsGetUserInfoSuccess;

        private IntegrateID()
        {
        }

        public static IntegrateID GetInstance()
        {
            return instance;
        }

        private static bool IsSignedIn
        {
            get { return !string.IsNullOrEmpty(Session.Instance.St); }
        }

        /// <summary>
        /// Raises OnLogin only for a sign-in already held.
        /// </summary>
        public void Check()
        {
            if (IsSignedIn)
            {
                RaiseLogin();
            }
        }

        public void Login()
        {
            Session.Instance.ID = Environment.UserName;
            Session.Instance.Lenovoid = Environment.UserDomainName + "\\" + Environment.UserName;
            Session.Instance.St = Guid.NewGuid().ToString("N");
            RaiseLogin();
        }

        public void Logout()
        {
            Session.Instance.ID = string.Empty;
            Session.Instance.Lenovoid = string.Empty;
            Session.Instance.St = string.Empty;
            EventHandler handler = OnLogout;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        public void RefreshUserInfo()
        {
            Check();
        }

        public void dispose()
        {
            OnLogin = null;
            OnLogout = null;
        }

        private void RaiseLogin()
        {
            loginDelegate handler = OnLogin;
            if (handler != null)
            {
                handler(Environment.UserName, null, "0");
            }
        }
    }
}
