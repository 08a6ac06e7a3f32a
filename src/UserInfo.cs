/*
 * Holds the signed-in user's profile, which App sets after the start-up request succeeds.
 */
using System.Collections.Generic;

namespace DalviTra
{
    /// <summary>
    /// 用户资料
    /// </summary>
    public class UserModel
    {
        public int subject_id;
        public List<int> vice_subject_list;
        public int term;
    }

    /// <summary>
    /// 当前登录用户
    /// </summary>
    public static class UserInfo
    {
        public static UserModel User { get; set; }

        /// <summary>
        /// True once User is set; null means no one is signed in.
        /// </summary>
        public static bool IfLogin
        {
            get { return User != null; }
        }
    }
}
