using System;
using System.Windows.Forms;

namespace QuickStarterShared
{
    /// <summary>
    /// Stores the password as a plain string field inside the struct.
    /// </summary>
    public struct stUserName
    {
        public bool DefaultAccount;
        public string UserName;
        public string PassWord;
    }

    /// <summary>
    /// the visual flag to show where the control is
    /// </summary>
    public enum Poles
    {
        /// <summary>
        /// controll will have a "(" shape
        /// </summary>
        Left,
        /// <summary>
        /// controll will have a ")" shape
        /// </summary>
        Right,
        /// <summary>
        /// controll will have a "^" shape
        /// </summary>
        Top,
        /// <summary>
        /// controll will have a "v" shape
        /// </summary>
        Bottom
    }

    public enum Orientations
    {
        Vertical,
        Horizontal
    }

    public enum CornerStyles
    {
        Rounded,
        Square
    }

    /// <summary>
    /// Unlike the usual EventHandler pattern, these handlers take no sender argument.
    /// </summary>
    public delegate void PassInfoEventHandler(PassInfoEventArgs e);
    public delegate void SectorInfoEventHandler(SectorInfoEventArgs e);
    public delegate void WipeDoneEventHandler(WipeDoneEventArgs e);
    public delegate void WipeErrorEventHandler(WipeErrorEventArgs e);

    /// <summary>
    /// These values are passed to the Windows WinVerifyTrust API, so each one has to match the
    /// native constant it stands for.
    /// </summary>
    internal enum WinTrustDataChoice : uint
    {
        File = 1,
        Catalog,
        Blob,
        Signer,
        Certificate
    }

    /// <summary>
    /// The values are combined into the provider flags field of the trust data passed to
    /// WinVerifyTrust.
    /// </summary>
    [Flags]
    internal enum WinTrustDataProvFlags : uint
    {
        // ReSharper disable InconsistentNaming
        UseIe4TrustFlag = 0x1,
        NoIe4ChainFlag = 0x2,
        NoPolicyUsageFlag = 0x4,
        RevocationCheckNone = 0x10,
        RevocationCheckEndCert = 0x20,
        RevocationCheckChain = 0x40,
        RevocationCheckChainExcludeRoot = 0x80,
        SaferFlag = 0x100, // Used by software restriction policies. Should not be used.
        HashOnlyFlag = 0x200,
        UseDefaultOsverCheck = 0x400,
        LifetimeSigningFlag = 0x800,
        CacheOnlyUrlRetrieval = 0x1000, // affects CRL retrieval and AIA retrieval
        // ReSharper restore InconsistentNaming
    }

    internal enum WinTrustDataUIChoice : uint
    {
        All = 1,
        None,
        NoBad,
        NoGood
    }

    internal enum WinTrustDataRevocationChecks : uint
    {
        None = 0x00000000,
        WholeChain = 0x00000001
    }

    /// <summary>
    /// A Verify call that holds state has to be followed by a Close call to release it.
    /// </summary>
    internal enum WinTrustDataStateAction : uint
    {
        Ignore = 0x00000000,
        Verify = 0x00000001,
        Close = 0x00000002,
        AutoCache = 0x00000003,
        AutoCacheFlush = 0x00000004
    }

    internal enum WinTrustDataUIContext : uint
    {
        Execute = 0,
        Install = 1
    }

    /// <summary>
    /// HRESULT-style codes returned by WinVerifyTrust; any value other than Success means the file
    /// did not pass.
    /// </summary>
    internal enum WinVerifyTrustResult : uint
    {
        /// <summary>
        /// The file is trusted.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The trust provider is not recognized on this system.
        /// </summary>
        ProviderUnknown = 0x800b0001,

        /// <summary>
        /// The trust provider does not support the specified action.
        /// </summary>
        ActionUnknown = 0x800b0002,

        /// <summary>
        /// The trust provider does not support the form specified for the subject.
        /// </summary>
        SubjectFormUnknown = 0x800b0003,

        /// <summary>
        /// The subject failed the specified verification action.
        /// </summary>
        SubjectNotTrusted = 0x800b0004
    }
}
