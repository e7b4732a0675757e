/*
 * Immutable result of one level: a star count, a score, and two flags telling whether each of
 * those was a new best.
 */
using UnityEngine;

public struct LevelData {
    // Fields
    private int stars;
    private int score;
    private bool highscoreStars;
    private bool highscoreScore;

    // Properties
    public int Stars {
        get {
            return stars;
        }
    }

    public int Score {
        get {
            return score;
        }
    }

    public bool HighscoreStars {
        get {
            return highscoreStars;
        }
    }

    public bool HighscoreScore {
        get {
            return highscoreScore;
        }
    }

    // Constructor
    public LevelData(int p_stars, int p_score, bool p_hsStars, bool p_hsScore) {
        stars = p_stars;
        score = p_score;
        highscoreStars = p_hsStars;
        highscoreScore = p_hsScore;
    }
}
