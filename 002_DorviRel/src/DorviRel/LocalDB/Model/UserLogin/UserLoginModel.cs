using System;

namespace DorviRel.LocalDB.Model.UserLogin
{
    /// <summary>
    /// A saved login, one per FXCode; see UserLoginRepository.Insert for how duplicates are merged.
    /// </summary>
    public class UserLoginModel: BaseModel
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// FXCode码
        /// </summary>
        public long FXCode { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }

        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool IsRemPassword { get; set; }
    }
}
