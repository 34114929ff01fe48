/// <summary>
/// Twelve task kinds; None is last, so the default value of a TaskType field is Eat.
/// </summary>
public enum TaskType
{
    Eat,
    KillPeacefulAnimal,
    KillPredator,
    KillBoss,
    FindFemale,
    MoveFemaleToHome,
    MakeAChild,
    GrowAChild,
    GetChildToAGroup,
    GrowUp,
    GrowToAdult,
    None
}
