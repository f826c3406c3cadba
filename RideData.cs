/*
 * Holds one ride's totals, scores each jump from air time, half-turn spins and grabs, and adds up
 * experience per trick. Repeating a grab within the ride halves its worth each time through a
 * per-trick table that lives as long as this object, which RideStateManager replaces on every
 * reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Experience earned for one trick kind during the ride, labelled with the caption from the
/// player's stats.
/// </summary>
public class RideExperience
{
    public TrickState Trick;
    public float Experience;
    public string Caption = "-";
}

public class RideData
{
    public List<JumpData> AllJumps;
    public float TotalTime;
    public float TotalScore;
    public float LastScore;

    /// <summary>
    /// Multiplier for each trick kind; it starts at 1 and halves every time that trick scores.
    /// </summary>
    private Hashtable trickDegradation = new Hashtable();
    private Hashtable rotationDegradation = new Hashtable();

    public Hashtable trickExperience = new Hashtable();

    public float CurrentBoostMultiplier = 1;
    public float AirScoreMultiplier = 1f;


    public float RotationScoreMultiplier = 50;
    public float TrickScoreModifier = 100;

    public RideData(PlayerStats playerStats)
    {
        AllJumps = new List<JumpData>();

        trickDegradation[TrickState.Air] = 1.0f;
        trickDegradation[TrickState.Indie] = 1.0f;
        trickDegradation[TrickState.Method] = 1.0f;
        trickDegradation[TrickState.NoseGrab] = 1.0f;
        trickDegradation[TrickState.Shifty] = 1.0f;
        trickDegradation[TrickState.TailGrab] = 1.0f;
        trickDegradation[TrickState.Rail] = 1.0f;

        float nDeg = 0.0f;
        for (int i = 0; i < 10; i++)
        {
            nDeg = i * 180;
            rotationDegradation[nDeg] = 1.0f;
        }
    }

    public void CalculateExperience(JumpData jd)
    {
        foreach (var td in jd.Tricks)
        {
            // A Hashtable returns null for a missing key, so experience is null the first time a
            // trick appears.
            RideExperience experience = (RideExperience)trickExperience[td.Trick];
            TrickStats stats = PlayerManager.Instance.Stats.GetTrickState(td.Trick);

            if (stats != null)
            {

                if (experience == null)
                {
                    experience = new RideExperience();
                    experience.Caption = stats.Caption;
                    experience.Trick = td.Trick;
                    trickExperience[td.Trick] = experience;
                }

                // Gains shrink as progress rises and grow with spin. With N180 2, progress 0 gives
                // 0.05 * 2 * 50 = 5 and progress 1 gives 1. N180 is set by CalculateJumpScore,
                // which has to run first.
                experience.Experience += Mathf.Lerp(0.05f, 0.01f, stats.Progress) * (1 + Mathf.Abs(jd.N180 / 2f)) * 50;
            }
            else
            {
                Debug.Log("Trickstate is null: " + td.Trick);
            }
        }
    }

    /// <summary>
    /// Writes Score and N180 onto the jump and returns the rounded score.
    /// </summary>
    public float CalculateJumpScore(JumpData data)
    {
		data.Score = data.TotalAirTime * this.AirScoreMultiplier;
		
		data.N180 = Mathf.RoundToInt(data.TotalJumpRotation.x / Mathf.PI);
        // Spin points scale with air time: 2 half turns over 1.5 s give 2 * 50 * 1.5 = 150.
        data.Score += Mathf.Abs(data.N180) * this.RotationScoreMultiplier * data.TotalAirTime;
		
		float trickScore = 0f;
		// Each further scored grab in the same jump counts once more: the first counts x1, the
		// second x2.
		float grabMultiplier = 1;
		
        foreach (var td in data.Tricks)
        {
			Debug.Log(PlayerManager.Instance.Stats);
            if (PlayerManager.Instance.Stats != null && PlayerManager.Instance.Stats.GetTrickState(td.Trick) != null && td.Trick != TrickState.None)
            {
                // A grab held 0.3 s earns 100 * 0.5 = 50 before multipliers; holds of 0.8 s or
                // more earn the full 100.
                trickScore = this.TrickScoreModifier * Mathf.Clamp(td.TotalTime + 0.2f, 0, 1);
				
                trickScore *= PlayerManager.Instance.Stats.GetTrickState(td.Trick).ScoreMultiplier;
				trickScore*=grabMultiplier;
                trickScore *= (float)trickDegradation[td.Trick];
                // Halved after use, so within one ride a second Indie scores half and a third a
                // quarter.
                trickDegradation[td.Trick] = (float)trickDegradation[td.Trick] * 0.5f;

                data.Score += trickScore;
				grabMultiplier++;
            }
        }

        if (!data.PerfectLanding)
        {
            // An imperfect landing keeps 40% to 100% of the score by accuracy: accuracy 0.5 keeps
            // 70%.
            data.Score *= Mathf.Lerp(0.4f, 1f, data.LandingAccuracy);
        }

        data.Score = Mathf.Round(data.Score);

        return data.Score;
    }
}
