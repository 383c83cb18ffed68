/// <summary>
/// Global.GameMode values. 1 is the mode where rivals start with the player's cash.
/// </summary>
public enum GameMode
{
    TimeAttack = 1
}
