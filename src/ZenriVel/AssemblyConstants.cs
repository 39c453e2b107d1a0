using System;

namespace ZenriVel;

/// <remarks>
/// Note that these will be include constants defined in all assemblies that include this file.
/// </remarks>
internal static class AssemblyConstants
{
    #region Copyrights
    /// <summary>
    /// Shared constants compiled into every assembly that includes this file; values are internal
    /// and fixed at build time.
    /// </summary>
    public const string FirstPublicationYear = "2024";
    public const string CurrentPublicationYear = "2024";

    public const int InstalledVersion = 60;
    public const string Version = "6.3.0.4";
    /// <summary>
    /// The beta start and end dates apply only while IsBeta is true.
    /// </summary>
    public const bool IsBeta = false;
    public static readonly DateTime BetaStartDate = new DateTime(2022, 9, 1);
    public static readonly DateTime BetaEndDate = new DateTime(2022, 9, 30);
    #endregion Copyrights
}
