/*
 * Holds the server's user info reply with its return code and message. It counts as a success only
 * when no local errorMsg is set and the code is SUCC.
 */
using System;

namespace Phonics
{
    public class UserInfoRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;

        public UserInfo user_info;
        
        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return false;
            }

            // Compared after ToUpper, so succ and Succ also pass.
            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            // A local error, such as a transport or parse failure, takes precedence over the
            // server's message.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return errorMsg;
            }

            return return_msg;
        }
    }
}
