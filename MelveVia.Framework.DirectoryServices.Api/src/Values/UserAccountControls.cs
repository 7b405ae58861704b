/*
 * A flags enum in which each member takes one bit, so values combine with bitwise OR and are
 * tested with HasFlag or a mask.
 */
using System;

namespace MelveVia.Framework.DirectoryServices.Api.Values
{
    [Flags]
    public enum UserAccountControls
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value.
        /// </summary>
        None = 0,
        Script = 1 << 0,
        AccountDisable = 1 << 1,
        HomeDirRequired = 1 << 3,
        Lockout = 1 << 4,
        PasswordNotRequired = 1 << 5,
        PasswordCantChange = 1 << 6,
        EncryptedTextPasswordAllowed = 1 << 7,
        TempDuplicateAccount = 1 << 8,
        /// <summary>
        /// For example, NormalAccount | AccountDisable is 512 + 2 = 514.
        /// </summary>
        NormalAccount = 1 << 9,
        InterDomainTrustAccount = 1 << 11,
        WorkstationTrustAccount = 1 << 12,
        ServerTrustAccount = 1 << 13,
        DontExpirePassword = 1 << 16,
        MnsLogonAccount = 1 << 17,
        SmartCardRequired = 1 << 18,
        TrustedForDelegation = 1 << 19,
        NotDelegated = 1 << 20,
        UseDesKeyOnly = 1 << 21,
        DontRequirePreAuth = 1 << 22,
        PasswordExpired = 1 << 23,
        TrustedToAuthForDelegation = 1 << 24,
        PartialSecretsAccount = 1 << 26
    }
}
