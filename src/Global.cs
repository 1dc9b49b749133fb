// Layer numbers of the two critter types, as switch labels for the skill effectors.
public static class Global
{
    public const int LAYER_HERO = (int)GlobalEnum.CritterType.Hero;
    public const int LAYER_CRITTER = (int)GlobalEnum.CritterType.Monster;
}
