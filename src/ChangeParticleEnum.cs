/// <summary>
/// Chooses what to change: Shape, Main, or All of them together.
/// </summary>
public enum ChangeParticleEnum
{
    Shape,
    Main,
    All
}
