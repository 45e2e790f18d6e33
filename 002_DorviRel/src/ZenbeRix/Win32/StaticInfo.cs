/*
 * Keeps one process-wide object that reports where the roaming and local application-data folders
 * are. It takes these paths from a JSON file named mappath in the program's base directory rather
 * than from a Windows call. CreateInstance hands out the shared object. GetAppPath and
 * GetLocalAppPath each look their path up through GetPath and RePath, store it, and return the
 * stored value on later calls. RePath picks a JSON key from the special folder it is given and
 * passes the file path and key to JsonFileHelper.GetJson. The class also holds a file filter
 * string, a table of Windows known-folder GUIDs, and native declarations for session, token,
 * impersonation and known-folder calls.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DorviRel.Common;
namespace ZenbeRix.Win32
{
    /// <summary>
    /// Objects can only be made through CreateInstance because the constructor is private, so every
    /// caller shares one object, its cached paths and its Filter value.
    /// </summary>
    public class StaticInfo
    {
        /// <summary>
        /// Null until the first CreateInstance call. It is marked volatile so that a thread reading
        /// a non-null reference outside the lock also sees the fully constructed object.
        /// </summary>
        private static volatile StaticInfo _instance = null;
        /// <summary>
        /// Private monitor object, locked only while CreateInstance builds the first instance.
        /// </summary>
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Roaming data path cached by GetAppPath. It stays null or empty until a lookup returns a
        /// non-empty value.
        /// </summary>
        private string _appPath;
        /// <summary>
        /// Local data path cached by GetLocalAppPath, kept separately from the roaming cache with
        /// the same empty-means-unset rule.
        /// </summary>
        private string _localAppPath;
        /// <summary>
        /// Backing store for Filter, set to "*.EXE|*.exe" by the constructor.
        /// </summary>
        private string _filter;
        /// <summary>
        /// GUIDs of Windows known folders, in the form SHGetKnownFolderPath takes as its rfid
        /// argument. GetAppPath and GetLocalAppPath pass RoamingAppData and LocalAppData to GetPath
        /// alongside the matching Environment.SpecialFolder value.
        /// </summary>
        public static class KnownFolder
        {
            public static readonly System.Guid AddNewPrograms = new System.Guid("{de61d971-5ebc-4f02-a3a9-6c82895e5c04}");
            public static readonly System.Guid AdminTools = new System.Guid("{724EF170-A42D-4FEF-9F26-B60E846FBA4F}");
            public static readonly System.Guid AppUpdates = new System.Guid("{a305ce99-f527-492b-8b1a-7e76fa98d6e4}");
            public static readonly System.Guid CDBurning = new System.Guid("{9E52AB10-F80D-49DF-ACB8-4330F5687855}");
            public static readonly System.Guid ChangeRemovePrograms = new System.Guid("{df7266ac-9274-4867-8d55-3bd661de872d}");
            public static readonly System.Guid CommonAdminTools = new System.Guid("{D0384E7D-BAC3-4797-8F14-CBA229B392B5}");
            public static readonly System.Guid CommonOEMLinks = new System.Guid("{C1BAE2D0-10DF-4334-BEDD-7AA20B227A9D}");
            public static readonly System.Guid CommonPrograms = new System.Guid("{0139d44e-6afe-49f2-8690-3dafcae6ffb8}");
            public static readonly System.Guid CommonStartMenu = new System.Guid("{A4115719-D62E-491D-AA7C-E74B8BE3B067}");
            public static readonly System.Guid CommonStartup = new System.Guid("{82A5EA35-D9CD-47C5-9629-E15D2F714E6E}");
            public static readonly System.Guid CommonTemplates = new System.Guid("{B94237E7-57AC-4347-9151-B08C6C32D1F7}");
            public static readonly System.Guid ComputerFolder = new System.Guid("{0AC0837C-BBF8-452A-850D-79D08E667CA7}");
            public static readonly System.Guid ConflictFolder = new System.Guid("{4bfefb45-347d-4006-a5be-ac0cb0567192}");
            public static readonly System.Guid ConnectionsFolder = new System.Guid("{6F0CD92B-2E97-45D1-88FF-B0D186B8DEDD}");
            public static readonly System.Guid Contacts = new System.Guid("{56784854-C6CB-462b-8169-88E350ACB882}");
            public static readonly System.Guid ControlPanelFolder = new System.Guid("{82A74AEB-AEB4-465C-A014-D097EE346D63}");
            public static readonly System.Guid Cookies = new System.Guid("{2B0F765D-C0E9-4171-908E-08A611B84FF6}");
            public static readonly System.Guid Desktop = new System.Guid("{B4BFCC3A-DB2C-424C-B029-7FE99A87C641}");
            public static readonly System.Guid Documents = new System.Guid("{FDD39AD0-238F-46AF-ADB4-6C85480369C7}");
            public static readonly System.Guid Downloads = new System.Guid("{374DE290-123F-4565-9164-39C4925E467B}");
            public static readonly System.Guid Favorites = new System.Guid("{1777F761-68AD-4D8A-87BD-30B759FA33DD}");
            public static readonly System.Guid Fonts = new System.Guid("{FD228CB7-AE11-4AE3-864C-16F3910AB8FE}");
            public static readonly System.Guid Games = new System.Guid("{CAC52C1A-B53D-4edc-92D7-6B2E8AC19434}");
            public static readonly System.Guid GameTasks = new System.Guid("{054FAE61-4DD8-4787-80B6-090220C4B700}");
            public static readonly System.Guid History = new System.Guid("{D9DC8A3B-B784-432E-A781-5A1130A75963}");
            public static readonly System.Guid InternetCache = new System.Guid("{352481E8-33BE-4251-BA85-6007CAEDCF9D}");
            public static readonly System.Guid InternetFolder = new System.Guid("{4D9F7874-4E0C-4904-967B-40B0D20C3E4B}");
            public static readonly System.Guid Links = new System.Guid("{bfb9d5e0-c6a9-404c-b2b2-ae6db6af4968}");
            public static readonly System.Guid LocalAppData = new System.Guid("{F1B32785-6FBA-4FCF-9D55-7B8E7F157091}");
            public static readonly System.Guid LocalAppDataLow = new System.Guid("{A520A1A4-1780-4FF6-BD18-167343C5AF16}");
            public static readonly System.Guid LocalizedResourcesDir = new System.Guid("{2A00375E-224C-49DE-B8D1-440DF7EF3DDC}");
            public static readonly System.Guid Music = new System.Guid("{4BD8D571-6D19-48D3-BE97-422220080E43}");
            public static readonly System.Guid NetHood = new System.Guid("{C5ABBF53-E17F-4121-8900-86626FC2C973}");
            public static readonly System.Guid NetworkFolder = new System.Guid("{D20BEEC4-5CA8-4905-AE3B-BF251EA09B53}");
            public static readonly System.Guid OriginalImages = new System.Guid("{2C36C0AA-5812-4b87-BFD0-4CD0DFB19B39}");
            public static readonly System.Guid PhotoAlbums = new System.Guid("{69D2CF90-FC33-4FB7-A9A0-43DC2C7265A8}");
            public static readonly System.Guid Pictures = new System.Guid("{33E28130-4E1E-4676-835A-98395C3BC3BB}");
            public static readonly System.Guid Playlists = new System.Guid("{DE92C1C7-837F-4F69-A3BB-86E631204A23}");
            public static readonly System.Guid PrintersFolder = new System.Guid("{76FC4E2D-D6AD-4519-A663-37BD56068185}");
            public static readonly System.Guid PrintHood = new System.Guid("{9274BD8D-CFD1-41C3-B35E-B13F55A758F4}");
            public static readonly System.Guid Profile = new System.Guid("{5E6C858F-0E22-4760-9AFE-EA3317B67173}");
            public static readonly System.Guid ProgramData = new System.Guid("{62AB5D82-FDC1-4DC3-A9DD-070D1D495D97}");
            public static readonly System.Guid ProgramFiles = new System.Guid("{905e63b6-c1bf-494e-b29c-65b732d3d21a}");
            public static readonly System.Guid ProgramFilesX64 = new System.Guid("{6D809377-6AF0-444b-8957-A3773F02200E}");
            public static readonly System.Guid ProgramFilesX86 = new System.Guid("{7C5A40EF-A0FB-4BFC-874A-C0F2E0B9FA8E}");
            public static readonly System.Guid ProgramFilesCommon = new System.Guid("{F7F1ED05-9F6D-47A2-AAAE-29D317C6F066}");
            public static readonly System.Guid ProgramFilesCommonX64 = new System.Guid("{6365D5A7-0F0D-45E5-87F6-0DA56B6A4F7D}");
            public static readonly System.Guid ProgramFilesCommonX86 = new System.Guid("{DE974D24-D9C6-4D3E-BF91-F4455120B917}");
            public static readonly System.Guid Programs = new System.Guid("{A77F5D77-2E2B-44C3-A6A2-ABA601054A51}");
            public static readonly System.Guid Public = new System.Guid("{DFDF76A2-C82A-4D63-906A-5644AC457385}");
            public static readonly System.Guid PublicDesktop = new System.Guid("{C4AA340D-F20F-4863-AFEF-F87EF2E6BA25}");
            public static readonly System.Guid PublicDocuments = new System.Guid("{ED4824AF-DCE4-45A8-81E2-FC7965083634}");
            public static readonly System.Guid PublicDownloads = new System.Guid("{3D644C9B-1FB8-4f30-9B45-F670235F79C0}");
            public static readonly System.Guid PublicGameTasks = new System.Guid("{DEBF2536-E1A8-4c59-B6A2-414586476AEA}");
            public static readonly System.Guid PublicMusic = new System.Guid("{3214FAB5-9757-4298-BB61-92A9DEAA44FF}");
            public static readonly System.Guid PublicPictures = new System.Guid("{B6EBFB86-6907-413C-9AF7-4FC2ABF07CC5}");
            public static readonly System.Guid PublicVideos = new System.Guid("{2400183A-6185-49FB-A2D8-4A392A602BA3}");
            public static readonly System.Guid QuickLaunch = new System.Guid("{52a4f021-7b75-48a9-9f6b-4b87a210bc8f}");
            public static readonly System.Guid Recent = new System.Guid("{AE50C081-EBD2-438A-8655-8A092E34987A}");
            public static readonly System.Guid RecycleBinFolder = new System.Guid("{B7534046-3ECB-4C18-BE4E-64CD4CB7D6AC}");
            public static readonly System.Guid ResourceDir = new System.Guid("{8AD10C31-2ADB-4296-A8F7-E4701232C972}");
            public static readonly System.Guid RoamingAppData = new System.Guid("{3EB685DB-65F9-4CF6-A03A-E3EF65729F3D}");
            public static readonly System.Guid SampleMusic = new System.Guid("{B250C668-F57D-4EE1-A63C-290EE7D1AA1F}");
            public static readonly System.Guid SamplePictures = new System.Guid("{C4900540-2379-4C75-844B-64E6FAF8716B}");
            public static readonly System.Guid SamplePlaylists = new System.Guid("{15CA69B3-30EE-49C1-ACE1-6B5EC372AFB5}");
            public static readonly System.Guid SampleVideos = new System.Guid("{859EAD94-2E85-48AD-A71A-0969CB56A6CD}");
            public static readonly System.Guid SavedGames = new System.Guid("{4C5C32FF-BB9D-43b0-B5B4-2D72E54EAAA4}");
            public static readonly System.Guid SavedSearches = new System.Guid("{7d49d726-3c21-4f05-99aa-fdc2c9474656}");
            public static readonly System.Guid SEARCH_CSC = new System.Guid("{ee32e446-31ca-4aba-814f-a5ebd2fd6d5e}");
            public static readonly System.Guid SEARCH_MAPI = new System.Guid("{98ec0e18-2098-4d44-8644-66979315a281}");
            public static readonly System.Guid SearchHome = new System.Guid("{190337d1-b8ca-4121-a639-6d472d16972a}");
            public static readonly System.Guid SendTo = new System.Guid("{8983036C-27C0-404B-8F08-102D10DCFD74}");
            public static readonly System.Guid SidebarDefaultParts = new System.Guid("{7B396E54-9EC5-4300-BE0A-2482EBAE1A26}");
            public static readonly System.Guid SidebarParts = new System.Guid("{A75D362E-50FC-4fb7-AC2C-A8BEAA314493}");
            public static readonly System.Guid StartMenu = new System.Guid("{625B53C3-AB48-4EC1-BA1F-A1EF4146FC19}");
            public static readonly System.Guid Startup = new System.Guid("{B97D20BB-F46A-4C97-BA10-5E3608430854}");
            public static readonly System.Guid SyncManagerFolder = new System.Guid("{43668BF8-C14E-49B2-97C9-747784D784B7}");
            public static readonly System.Guid SyncResultsFolder = new System.Guid("{289a9a43-be44-4057-a41b-587a76d7e7f9}");
            public static readonly System.Guid SyncSetupFolder = new System.Guid("{0F214138-B1D3-4a90-BBA9-27CBC0C5389A}");
            public static readonly System.Guid System = new System.Guid("{1AC14E77-02E7-4E5D-B744-2EB1AE5198B7}");
            public static readonly System.Guid SystemX86 = new System.Guid("{D65231B0-B2F1-4857-A4CE-A8E7C6EA7D27}");
            public static readonly System.Guid Templates = new System.Guid("{A63293E8-664E-48DB-A079-DF759E0509F7}");
            public static readonly System.Guid TreeProperties = new System.Guid("{5b3749ad-b49f-49c1-83eb-15370fbd4882}");
            public static readonly System.Guid UserProfiles = new System.Guid("{0762D272-C50A-4BB0-A382-697DCD729B80}");
            public static readonly System.Guid UsersFiles = new System.Guid("{f3ce0f7c-4901-4acc-8648-d5d44b04ef8f}");
            public static readonly System.Guid Videos = new System.Guid("{18989B1D-99B5-455B-841C-AB7C74E4DDFC}");
            public static readonly System.Guid Windows = new System.Guid("{F38BF404-1D43-42F2-9305-67DE0B28FC23}");
        }
        /// <summary>
        /// Returns the id of the session attached to the physical console. WTSQueryUserToken,
        /// declared next, gives the primary token of the user logged on to a given session id.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int WTSGetActiveConsoleSessionId();
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQueryUserToken(int sessionId, out IntPtr Token);
        /// <summary>
        /// Resolves a known-folder GUID to a path for the user that hToken represents. The int
        /// result is an HRESULT, where zero means success, and the path arrives through the out
        /// string.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private extern static int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out string pszPath);
        /// <summary>
        /// Makes the calling thread act as the token's user. RevertToSelf, declared next, ends that
        /// impersonation and returns the thread to the process identity.
        /// </summary>
        [DllImport("Advapi32.DLL")]
        private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);
        [DllImport("Advapi32.DLL")]
        private static extern bool RevertToSelf();
        /// <summary>
        /// Kernel32 export that expands %NAME% environment references in lpSrc into a buffer of
        /// nSize characters.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int ExpandEnvironmentStrings(string lpSrc, string lpDst, int nSize);
        private StaticInfo()
        {
            // Pipe-separated pattern list whose two entries are the upper- and lower-case forms of
            // the .exe pattern.
            this.Filter = "*.EXE|*.exe";
        }
        /// <summary>
        /// Returns the shared instance and creates it on the first call. Double-checked locking
        /// keeps later calls from taking the lock.
        /// </summary>
        public static StaticInfo CreateInstance()
        {
            // The unlocked check is the fast path once the instance exists.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // The check is repeated inside the lock because two threads can both see null
                    // above. Only the first one to enter builds the object, and the second finds
                    // it already set.
                    if (_instance == null)
                    {
                        _instance = new StaticInfo();
                    }
                }
            }
            // Every call returns the same reference, so state set through Filter or cached paths
            // is visible to all callers.
            return _instance;
        }
        private string AppPath
        {
            get
            {
                return this._appPath;
            }
            set
            {
                this._appPath = value;
            }
        }
        private string LocalAppPath
        {
            get
            {
                return this._localAppPath;
            }
            set
            {
                this._localAppPath = value;
            }
        }
        /// <summary>
        /// Returns the roaming application-data path, computing it on first use.
        /// </summary>
        public string GetAppPath()
        {
            // A null or empty result is not treated as cached, so each call repeats the file
            // lookup until a non-empty path comes back. The test and the store run outside the
            // lock, so two threads on their first call may both read the file, and the later store
            // wins.
            if (string.IsNullOrEmpty(this.AppPath))
            {
                // The GUID and special-folder pair both name roaming data. RePath chooses its key
                // from the special folder alone.
                this.AppPath = this.GetPath(KnownFolder.RoamingAppData, Environment.SpecialFolder.ApplicationData);
            }
            return this.AppPath;
        }
        /// <summary>
        /// Same caching rule as GetAppPath, but for local application data and its own field.
        /// </summary>
        public string GetLocalAppPath()
        {
            if (string.IsNullOrEmpty(this.LocalAppPath))
            {
                // Passing LocalApplicationData makes RePath choose the local key, because anything
                // other than ApplicationData does.
                this.LocalAppPath = this.GetPath(KnownFolder.LocalAppData, Environment.SpecialFolder.LocalApplicationData);
            }
            return this.LocalAppPath;
        }
        /// <summary>
        /// Returns the mapped path for a folder by handing the special folder to RePath. The result
        /// therefore comes from the mappath file rather than from SHGetKnownFolderPath.
        /// </summary>
        public string GetPath(Guid id, Environment.SpecialFolder folder)
        {
            // Whatever RePath returns, including null or empty, is passed straight back.
            // GetAppPath and GetLocalAppPath then decide whether to cache it.
            return this.RePath(folder);
        }
        /// <summary>
        /// Builds a JSON key from the special folder and reads that key from the mappath file.
        /// </summary>
        public string RePath(Environment.SpecialFolder folder)
        {
            // Only ApplicationData selects "TORVEVIA.Force_RemoteAppData". Every other value, such
            // as LocalApplicationData or Desktop, selects "TORVEVIA.Force_RemoteLocalAppData". The
            // two literals in each branch are joined into the full dotted key.
            var key = (folder == Environment.SpecialFolder.ApplicationData)?"TORVEVIA."+"Force_RemoteAppData": "TORVEVIA." + "Force_RemoteLocalAppData";
            // The file is named mappath with no extension. It is looked for in the application
            // base directory, not the current working directory, so changing
            // Environment.CurrentDirectory does not change which file is read.
            return JsonFileHelper.GetJson(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mappath"), key);
        }

        /// <summary>
        /// Pattern string held on the shared instance. A value assigned here replaces the
        /// constructor default for every caller of CreateInstance.
        /// </summary>
        public string Filter
        {
            get
            {
                return this._filter;
            }
            set
            {
                this._filter = value;
            }
        }
    }
}
