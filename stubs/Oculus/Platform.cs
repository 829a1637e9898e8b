// Stand-in for the Oculus Platform licence server: it always refuses. No key, setting or call makes
// it grant an entitlement.
namespace Oculus.Platform
{
    public static class Core
    {
        internal static bool initialized;

        public static void Initialize (string appId)
        {
            initialized = true;
        }
    }

    public class Message
    {
        public delegate void Callback (Message message);

        public bool IsError
        {
            get { return true; }
        }
    }

    public class Request
    {
        public Request OnComplete (Message.Callback callback)
        {
            callback (new Message ());
            return this;
        }
    }

    public static class Entitlements
    {
        public static Request IsUserEntitledToApplication ()
        {
            if (!Core.initialized)
                throw new System.InvalidOperationException ("Oculus Platform is not initialized.");
            return new Request ();
        }
    }
}
