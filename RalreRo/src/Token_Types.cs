/*
 * Managed mirrors of Windows access-token types for interop; field order and integer widths must
 * match the native layouts.
 */
using System;

namespace Ralrero {
    internal enum SECURITY_IMPERSONATION_LEVEL : int {
        SecurityAnonymous = 0,
        SecurityIdentification = 1,
        SecurityImpersonation = 2,
        SecurityDelegation = 3,
    }

    internal struct SID_AND_ATTRIBUTES {
        public IntPtr Sid;
        public uint Attributes;
    }

    internal struct TOKEN_ELEVATION {
        /// <summary>
        /// A nonzero value means the token is elevated.
        /// </summary>
        public int TokenIsElevated;
    }

    internal enum TOKEN_ELEVATION_TYPE : int {
        /// <summary>
        /// Values start at 1 to match the native enumeration.
        /// </summary>
        TokenElevationTypeDefault = 1,
        TokenElevationTypeFull = 2,
        TokenElevationTypeLimited = 3,
    }

    internal struct TOKEN_MANDATORY_LABEL {
        public SID_AND_ATTRIBUTES Label;
    }
}
