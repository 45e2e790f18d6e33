/*
 * Describes one version record for a device: identifiers, version labels, a URL string, a checksum
 * string and a forced flag. All are plain settable properties with no logic linking them.
 */
namespace DorviRel.Model
{
    public class VersionModel
    {
        private string _DeviceGuid;
        public string DeviceGuid
        {
            get { return _DeviceGuid; }
            set { _DeviceGuid = value; }
        }

        private int _DeviceType;
        public int DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }

        private string _TypeVersion;
        public string TypeVersion
        {
            get { return _TypeVersion; }
            set { _TypeVersion = value; }
        }

        private string _TypeVersionUrl;
        public string TypeVersionUrl
        {
            get { return _TypeVersionUrl; }
            set { _TypeVersionUrl = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// VersionNumber is an int while TypeVersion and LastForcedVersion are strings. Nothing
        /// here compares or converts them, so any ordering check is left to the caller.
        /// </summary>
        private int _VersionNumber;
        public int VersionNumber
        {
            get { return _VersionNumber; }
            set { _VersionNumber = value; }
        }

        private string _LastForcedVersion;
        public string LastForcedVersion
        {
            get { return _LastForcedVersion; }
            set { _LastForcedVersion = value; }
        }

        /// <summary>
        /// Held as given, because the class neither computes nor verifies it. IsForced below is
        /// false on a new instance until set.
        /// </summary>
        private string _MD5;
        public string MD5
        {
            get { return _MD5; }
            set { _MD5 = value; }
        }

        private bool _IsForced;
        public bool IsForced
        {
            get { return _IsForced; }
            set { _IsForced = value; }
        }
    }
}
