namespace Strategy.UI {
/// <summary>
/// One star of a team's victory point display (DisplayVictoryStars).
/// </summary>
public class VictoryStar : UGUIBehaviour {
}
}
