/*
 * Declares the Win32 token calls and the information-class numbers they take, for reading a
 * process token. OpenProcessToken yields a SafeTokenHandle, and GetTokenInformation then reads one
 * class, chosen from TOKEN_INFORMATION_CLASS, into a buffer the caller allocates. DuplicateToken
 * and GetSidSubAuthority work from that same handle and from SID pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralrero
{
    /// <summary>
    /// The numeric values follow the Win32 TOKEN_INFORMATION_CLASS numbering.
    /// </summary>
    internal enum TOKEN_INFORMATION_CLASS : int
    {
        /// <summary>
        /// The values go to GetTokenInformation unchanged, so none may be renumbered; numbering
        /// starts at 1, so the default value 0 names no member.
        /// </summary>
        TokenUser = 1,
        TokenGroups = 2,
        TokenPrivileges = 3,
        TokenOwner = 4,
        TokenPrimaryGroup = 5,
        TokenDefaultDacl = 6,
        TokenSource = 7,
        TokenType = 8,
        TokenImpersonationLevel = 9,
        TokenStatistics = 10,
        TokenRestrictedSids = 11,
        TokenSessionId = 12,
        TokenGroupsAndPrivileges = 13,
        TokenSessionReference = 14,
        TokenSandBoxInert = 15,
        TokenAuditPolicy = 16,
        TokenOrigin = 17,
        TokenElevationType = 18,
        TokenLinkedToken = 19,
        TokenElevation = 20,
        TokenHasRestrictions = 21,
        TokenAccessInformation = 22,
        TokenVirtualizationAllowed = 23,
        TokenVirtualizationEnabled = 24,
        TokenIntegrityLevel = 25,
        TokenUIAccess = 26,
        TokenMandatoryPolicy = 27,
        TokenLogonSid = 28,
    }

    /// <summary>
    /// The advapi32 token functions used by the administrator and elevation checks.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// SetLastError keeps the Win32 error code, so after a false return a caller can read it
        /// with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool OpenProcessToken(IntPtr hProcess, uint desiredAccess, out SafeTokenHandle hToken);

        /// <summary>
        /// When tokenInfoLength is too small, the call fails and returnLength reports the bytes it
        /// needs.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetTokenInformation(SafeTokenHandle hToken, TOKEN_INFORMATION_CLASS tokenInfoClass, IntPtr pTokenInfo, int tokenInfoLength, out int returnLength);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DuplicateToken(SafeTokenHandle existingTokenHandle, SECURITY_IMPERSONATION_LEVEL impersonationLevel, out SafeTokenHandle duplicateTokenHandle);

        /// <summary>
        /// The call returns a pointer inside the SID, so the SID's memory must stay allocated while
        /// that pointer is read.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetSidSubAuthority(IntPtr pSid, uint nSubAuthority);
    }
}
