/// <summary>
/// Log detail levels, in order from errors only up to full output.
/// </summary>
public enum PhotonLogLevel {ErrorsOnly, Informational, Full}
