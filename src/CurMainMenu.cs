/// <summary>
/// Main menu screens; Menu is 0, so it is the default value.
/// </summary>
public enum CurMainMenu
{
    Menu,
    Singleplayer, Multiplayer, Options, Exit,
    Top,
    Achivement,
    Loading,
    Customize,
    Shop
}
