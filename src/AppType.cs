/// <summary>
/// Two app variants; GooglePlay_iOsFree is first and so the default value.
/// </summary>
public enum AppType
{
    GooglePlay_iOsFree,
    Amazon_iOsFull
}
