/*
 * Collects a user's account, profile, region and timing values as independent settable properties,
 * each backed by its own private field with no validation, conversion or cross-field checks.
 * Nothing is computed or kept in step between members, so a later reader gets back exactly what a
 * caller assigned. A fresh instance holds null strings, false flags, zero numbers and a null
 * FXCode.
 */
namespace DorviRel.Model.User
{
    public class FXReturnUserModel
    {
        /// <summary>
        /// Uid and OldUid below are separate fields, and assigning one never updates the other.
        /// </summary>
        private string _Uid;
        public string Uid
        {
            get { return _Uid; }
            set { _Uid = value; }
        }

        private string _Accid;
        public string Accid
        {
            get { return _Accid; }
            set { _Accid = value; }
        }

        private string _Token;
        public string Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        private string _OldUid;
        public string OldUid
        {
            get { return _OldUid; }
            set { _OldUid = value; }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private string _NickName;
        public string NickName
        {
            get { return _NickName; }
            set { _NickName = value; }
        }

        /// <summary>
        /// Stored exactly as assigned, because this class does no hashing, trimming or masking.
        /// </summary>
        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        private string _PhoneNumber;
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }

        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        private string _RegisterType;
        public string RegisterType
        {
            get { return _RegisterType; }
            set { _RegisterType = value; }
        }

        private string _RegisterSource;
        public string RegisterSource
        {
            get { return _RegisterSource; }
            set { _RegisterSource = value; }
        }

        /// <summary>
        /// EmailActive and PhoneActive default to false and do not depend on whether Email or
        /// PhoneNumber hold a value.
        /// </summary>
        private bool _EmailActive;
        public bool EmailActive
        {
            get { return _EmailActive; }
            set { _EmailActive = value; }
        }

        private bool _PhoneActive;
        public bool PhoneActive
        {
            get { return _PhoneActive; }
            set { _PhoneActive = value; }
        }

        private string _Signature;
        public string Signature
        {
            get { return _Signature; }
            set { _Signature = value; }
        }

        /// <summary>
        /// UserHeadImg and the later UserHeadImage are two distinct fields. Setting one leaves the
        /// other unchanged, so code reading the image has to use the property the data was written
        /// to.
        /// </summary>
        private string _UserHeadImg;
        public string UserHeadImg
        {
            get { return _UserHeadImg; }
            set { _UserHeadImg = value; }
        }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; }
        }

        /// <summary>
        /// Nullable, so a missing code (null) stays distinguishable from a code of 0, unlike the
        /// other numeric members, which default to 0.
        /// </summary>
        private long? _FXCode;
        public long? FXCode
        {
            get { return _FXCode; }
            set { _FXCode = value; }
        }

        /// <summary>
        /// A byte, so only 0 to 255 fit. An int above that needs an explicit cast, which wraps when
        /// unchecked (256 becomes 0) and throws OverflowException in a checked context.
        /// </summary>
        private byte _Sex;
        public byte Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }

        private string _CountryCode;
        public string CountryCode
        {
            get { return _CountryCode; }
            set { _CountryCode = value; }
        }

        private string _ProvinceCode;
        public string ProvinceCode
        {
            get { return _ProvinceCode; }
            set { _ProvinceCode = value; }
        }

        private string _CityCode;
        public string CityCode
        {
            get { return _CityCode; }
            set { _CityCode = value; }
        }

        private string _Location;
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        private long _ServerTimestamp;
        public long ServerTimestamp
        {
            get { return _ServerTimestamp; }
            set { _ServerTimestamp = value; }
        }

        /// <summary>
        /// OffChatEndTime is a long while OffChatTime is an int, and the class never derives either
        /// one from the other or from ServerTimestamp.
        /// </summary>
        private long _OffChatEndTime;
        public long OffChatEndTime
        {
            get { return _OffChatEndTime; }
            set { _OffChatEndTime = value; }
        }

        private int _OffChatTime;
        public int OffChatTime
        {
            get { return _OffChatTime; }
            set { _OffChatTime = value; }
        }

        private string _UserHeadImage;
        public string UserHeadImage
        {
            get { return _UserHeadImage; }
            set { _UserHeadImage = value; }
        }

        private string _UserKey;
        public string UserKey
        {
            get { return _UserKey; }
            set { _UserKey = value; }
        }
    }
}
