/// <summary>
/// Receives level outcomes: a win with a score, a loss, a pre-win, achievements and star counts.
/// </summary>
public interface ILevelReceiver
{
    void onLevelWin(int score);

    void onLevelLose();

    void onAchievement(string text, int iconIndex);

    void onStarTaked(int takedStarsCount);

    void onLevelPreWin();
}
