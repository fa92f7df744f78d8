/// <summary>
/// Project-level platform enumeration with two members, PC and Android.
/// </summary>
public enum RuntimePlatform
{
    PC,
    Android
}
