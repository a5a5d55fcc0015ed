// Stand-in for the Facebook sign-in service (Facebook.Winforms.Components.FacebookService), which is not to be
// had here: the signed-in user's id comes from the environment variable FACEBOOK_UID (0 when it is not set).
using System;

namespace Facebook.Winforms.Components
{
    public class FacebookService
    {
        public string ApplicationKey;
        public long uid;

        public void ConnectToFacebook()
        {
            long.TryParse(Environment.GetEnvironmentVariable("FACEBOOK_UID"), out uid);
        }
    }
}
