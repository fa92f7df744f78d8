using UnityEngine;

/// <summary>
/// Byte-backed: Custom 0, Steam 1, Facebook 2, and None is byte.MaxValue, 255, leaving 3 to 254
/// unused.
/// </summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service.</summary>
    Custom = 0,

    /// <summary>Authenticates users by their Steam Account. Set Steam's user ID via SetAuthValues.userId.</summary>
    Steam = 1,

    /// <summary>Authenticates users by their Facebook Account. Set Facebook's tokens via SetAuthValues.Token or.AccessToken.</summary>
    Facebook = 2,

    /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connection.</summary>
    None = byte.MaxValue
}
