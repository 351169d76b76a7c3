// The platforms whose button prompts the game can show
public enum Platform
{
    PC,
    XB360,
    XboxOne,
    PS4,
    PS5,
    Switch,
}
