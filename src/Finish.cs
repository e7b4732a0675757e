using UnityEngine;

public class Finish : MonoBehaviour {

    protected static bool hasFinished = false;

    protected float timeStarted;

    public static bool HasFinished {
        get {
            return Finish.hasFinished;
        }
    }

    private void Start () {
        // The flag is static, so it is reset on each scene start to clear a previous finish.
        Finish.hasFinished = false;
        this.timeStarted = Time.time;
    }

    public void StartFinish() {
        if(Finish.hasFinished) {
            return;
        }
        Finish.hasFinished = true;

        // Stars follow ScoreUI's rule: all pixel points give 3, at least the integer half gives 2,
        // otherwise 1.
        Player player = FindObjectOfType<Player>();
        int stars = 1;
        if(player.ScoreStars >= player.ScoreStarsMax) {
            stars = 3;
        }
        else if(player.ScoreStars >= player.ScoreStarsMax / 2) {
            stars = 2;
        }
        int score = FindObjectOfType<ScorePointsUI>().Score;

        LevelData data = SaveGame.saveGame.SaveLevelData(stars, score);

        PlayerMovement movement = player.GetComponent<PlayerMovement>();
        SaveGame.saveGame.AddLevelPlayed();
        SaveGame.saveGame.AddScore(score);
        SaveGame.saveGame.AddPixelsCollected(player.ScoreMax);
        SaveGame.saveGame.AddDiamonds(player.ScoreStars);
        SaveGame.saveGame.AddJumps(movement.Jumps);
        SaveGame.saveGame.AddMoves(movement.Moves);
        SaveGame.saveGame.AddBoosts(movement.Boosts);
        // Both counters reset when read, so each is read once here.
        SaveGame.saveGame.AddEnemiesKilled(Enemy.EnemiesDefeated);
        SaveGame.saveGame.AddSwitchesActivated(Switch.SwitchesActivated);
        SaveGame.saveGame.AddPlayTime(Time.time - this.timeStarted);

        FindObjectOfType<GameActions>().ShowFinish(data);
    }
}
