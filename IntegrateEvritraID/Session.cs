namespace Privilge.IntegrateEvritraID
{
    /// <summary>
    /// The signed-in user: user id, token and account id; empty while nobody is signed in.
    /// </summary>
    public class Session
    {
        public static readonly Session Instance = new Session();

        public string ID = string.Empty;

        public string St = string.Empty;

        public string Lenovoid = string.Empty;
    }
}
