/*
 * Holds one player's profile and progression: name, level and experience, money, counters, a fixed
 * set of trick entries and a set of tunable skill ranges. Reset builds the trick entries into the
 * TrickStats table, copies them into the Tricks list, then SetupTricks rebuilds the table from
 * that list, so both always point at the same objects. AddExperience and AddTrickExperience feed
 * progress in, while RenderSkill draws immediate-mode GUI pips that spend experience, clear
 * LevelUp and hand the new skill value back to its caller. RenderTrick and RenderSkill share one
 * scratch rectangle, so they must run on the GUI thread inside OnGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PlayerStats
{
	public string Name = "Player 1";
	public int Sex;
	public float Level = 1f;
	public float Experience = 50f;
	
	public float Score;
	public float LastScore;
	
	public bool LevelUp;
	public float SpentExperience;
	
	public float Money = 0;
	
	public bool IsPro = false;
	
	public float Style = 1f;
	public float Tricky = 1f;
	public string Alias = "Noob";
	public string MainSponsor = "Big bull";
	
	public int NumTricksFound = 0;
	public int NumJumpsFound = 0;
	public int NumRailsFound = 0;
	public int NumBunniesCaptured = 0;
	public int NumCompletedMissions = 0;	
	
	public float LandingSkill = 0.3f;
	public float TweakSkill = 0.3f;
	
	public SkillStats JumpHeightSkill = null;
	public SkillStats JumpLoadTimeSkill = null;
	public SkillStats AccelerationSkill = null;
	public SkillStats SpeedSkill = null;
	public SkillStats SpinSkill = null;
	public SkillStats PrepareSpinSkill = null;
	public SkillStats MaxPrepareSpinSkill = null;
	public SkillStats MaxSpinSkill = null;
	public SkillStats TurnSkill = null;
	public SkillStats FakieSkill = null;
	public SkillStats BoostSkill = null;
	public SkillStats BoostSpeed = null;
	
	public float PercentComplete;
	private RiderStats Stats;
		
	public float MaxLevel = 20f;
	
	/// <summary>
	/// Keyed by TrickState with TrickStats values; cast results through GetTrickState rather than
	/// indexing it directly.
	/// </summary>
	public Hashtable TrickStats = new Hashtable();
	public List<SkillStats> Skills = new List<SkillStats>();
	public List<TrickStats> Tricks = new List<TrickStats>();
		
	public PlayerStats()
	{
		Reset();
	}
	
	/// <summary>
	/// Process-wide slot for the active profile; nothing in this class assigns it.
	/// </summary>
	public static PlayerStats Current = null;
	
	/// <summary>
	/// Restores scores, tricks and skills to their starting values; it runs from the constructor.
	/// Name, level, experience and money are left untouched.
	/// </summary>
	public void Reset()
	{
		Score = 0;
		LastScore = 0;
		Tricks.Clear();
		Skills.Clear();
		TrickStats[TrickState.Air] = new TrickStats()
		{
			animationName = SnowboardAnimations.air,
			animationNameTweak = SnowboardAnimations.airTweak,
			TrickSpeed = 0.1f,
			TweakSpeed = 0.1f,
			Caption = "Air"			
		};

		TrickStats[TrickState.Indie] = new TrickStats()
		{			
			State = TrickState.Indie,
			
			animationName = SnowboardAnimations.indy,
			animationNameTweak = SnowboardAnimations.indytweak,	
			Caption = "Indie"		
		};

		TrickStats[TrickState.Method] = new TrickStats()
		{
			State = TrickState.Method,

			animationName = SnowboardAnimations.method,
			animationNameTweak = SnowboardAnimations.methodtweak,
			Caption = "Method"			
		};

		TrickStats[TrickState.NoseGrab] = new TrickStats()
		{
			State = TrickState.NoseGrab,
			animationName = SnowboardAnimations.nosegrab,
			animationNameTweak = SnowboardAnimations.nosegrabtweak,
			Caption = "Nosegrab"			
		};

		TrickStats[TrickState.Shifty] = new TrickStats()
		{
			State = TrickState.Shifty,
			animationName = SnowboardAnimations.shifty,
			animationNameTweak = SnowboardAnimations.shiftytweak,
			Caption = "Shifty"			
		};

		TrickStats[TrickState.TailGrab] = new TrickStats()
		{
			State = TrickState.TailGrab,
			animationName = SnowboardAnimations.tailgrab,
			animationNameTweak = SnowboardAnimations.tailgrabtweak,
			Caption = "Tailgrab"			
		};
		
		TrickStats[TrickState.Rail] = new TrickStats()
		{
			State = TrickState.Rail,
			animationName = SnowboardAnimations.tailgrab,
			animationNameTweak = SnowboardAnimations.tailgrabtweak,
			Caption = "Rails",
			ScoreLowLimit = 2f,
			ScoreHighLimit = 5f			
		};

		// Rails start with a small nonzero progress instead of zero.
		GetTrickState(TrickState.Rail).SetProgress(0.01f);
		
		// List order is the display and iteration order; the table keeps no order of its own.
		Tricks.Add((TrickStats)TrickStats[TrickState.Air]);                 
		Tricks.Add((TrickStats)TrickStats[TrickState.Indie]);               
		Tricks.Add((TrickStats)TrickStats[TrickState.Method]);              
		Tricks.Add((TrickStats)TrickStats[TrickState.NoseGrab]);            
		Tricks.Add((TrickStats)TrickStats[TrickState.Shifty]);              
		Tricks.Add((TrickStats)TrickStats[TrickState.TailGrab]);            
		Tricks.Add((TrickStats)TrickStats[TrickState.Rail]);
		
		// Rebuilds the table from the list just filled, keyed by each entry's own State.
		SetupTricks();
		
		JumpLoadTimeSkill = new SkillStats();
		JumpLoadTimeSkill.LowLimit = 0.2f;
		JumpLoadTimeSkill.HighLimit = 1f;
		JumpLoadTimeSkill.Caption = "Jump";
	
		
		JumpHeightSkill = new SkillStats();
		JumpHeightSkill.LowLimit = 3f;
		JumpHeightSkill.HighLimit = 3f;
		JumpHeightSkill.Caption = "Jump";
	
		
		SpinSkill = new SkillStats();
		SpinSkill.LowLimit = 0.5f;
		SpinSkill.HighLimit = 0.7f;
		SpinSkill.Caption = "Spin";
	
		MaxSpinSkill = new SkillStats();
		MaxSpinSkill.LowLimit = 0.04f;
		MaxSpinSkill.HighLimit = 0.06f;
		MaxSpinSkill.Caption = "Max in air spin";
	
		
	
		PrepareSpinSkill = new SkillStats();
		PrepareSpinSkill.LowLimit = 0.1f;
		PrepareSpinSkill.HighLimit = 0.2f;
		PrepareSpinSkill.Caption = "Prepare spin speed";
	
		
		MaxPrepareSpinSkill = new SkillStats();
		MaxPrepareSpinSkill.LowLimit = 0.06f;
		MaxPrepareSpinSkill.HighLimit = 0.1f;
		MaxPrepareSpinSkill.Caption = "Max prepare spin";
	
		
		AccelerationSkill = new SkillStats();
		AccelerationSkill.LowLimit = 0.3f;
		AccelerationSkill.HighLimit = 0.8f;
		AccelerationSkill.Caption = "Acceleration";
	
		
		SpeedSkill = new SkillStats();
		SpeedSkill.LowLimit = 14f;
		SpeedSkill.LowLimit = 20f;
		SpeedSkill.HighLimit = 30f;
		SpeedSkill.Caption = "Speed";
	
		FakieSkill = new SkillStats();
	
		TurnSkill = new SkillStats();
		TurnSkill.LowLimit = 0.04f;
		TurnSkill.HighLimit = 0.06f;
		TurnSkill.Caption = "Turn";
		
		BoostSkill = new SkillStats();
		BoostSkill.LowLimit = 1f;
		BoostSkill.HighLimit = 4;
		BoostSkill.Caption = "Boost";
	

		BoostSpeed = new SkillStats();
		BoostSpeed.LowLimit = 1.05f;
		BoostSpeed.HighLimit = 1.2f;
		BoostSpeed.Caption = "BoostSpeed";
		
		// Only skills added here are reached by the SetProgress pass below; FakieSkill is created
		// but not added.
		Skills.Add(JumpLoadTimeSkill);
		Skills.Add(JumpHeightSkill);
		Skills.Add(MaxPrepareSpinSkill);
		Skills.Add(SpinSkill);
		Skills.Add(MaxSpinSkill);
		Skills.Add(PrepareSpinSkill);
		Skills.Add(AccelerationSkill);
		Skills.Add(SpeedSkill);
		Skills.Add(TurnSkill);
		Skills.Add(BoostSkill);	
		Skills.Add(BoostSpeed);
		
		// Each skill is passed its own Progress back through SetProgress, so whatever that setter
		// derives is recomputed from the fresh limits.
		foreach (var skill in Skills)
		{
			skill.SetProgress(skill.Progress);
		}		
	}
	
	/// <summary>
	/// Clears the table first, so any trick no longer in Tricks drops out; if two entries share a
	/// State, the later one wins.
	/// </summary>
	public void SetupTricks()
	{
		TrickStats.Clear();
		foreach (var trick in Tricks)
		{
			TrickStats[trick.State] = trick;
		}
	}

	/// <summary>
	/// Hashtable returns null for a missing key, so an absent state yields null, and
	/// AddTrickExperience would then throw.
	/// </summary>
	public TrickStats GetTrickState(TrickState state)
	{
		return (TrickStats)TrickStats[state];
	}

	/// <summary>
	/// The level-up threshold is Level * 100 * e^(Level/MaxLevel). At level 1 with MaxLevel 20 that
	/// is 100 * e^0.05, about 105.1, so the starting 50 plus 60 reaches 110 and sets LevelUp. At
	/// level 20 it is about 5437. The flag is only raised here; RenderSkill clears it.
	/// </summary>
	public void AddExperience(float exp)
	{
		Experience += exp;
		if (Experience > Level * 100f * Mathf.Exp(Level / MaxLevel))
		{
			LevelUp = true;
		}
	}
	
	/// <summary>
	/// Scales raw experience by 0.001, so 100 experience adds 0.1 progress to that trick.
	/// </summary>
	public void AddTrickExperience(TrickState trick, float exp)
	{
		GetTrickState(trick).SetProgress (GetTrickState(trick).Progress + exp * 0.001f);
	}
	
	/// <summary>
	/// Each further unfilled pip in RenderSkill costs this much more than the one before it.
	/// </summary>
	private float pointCost = 50f; //experience
	/// <summary>
	/// Scratch rectangle reused by both render methods; each of them resets x, y, width and height
	/// before drawing.
	/// </summary>
	private Rect rectC = new Rect();
	
	/// <summary>
	/// Draws caption with a percentage, an empty frame, and a bar whose width is proportional to
	/// currentValue. It returns currentValue unchanged; numPoints and toSpend are not read.
	/// </summary>
	public float RenderTrick(Rect rect,
	                         string caption,
	                         float currentValue,
	                         float numPoints,
	                         float toSpend)
	{
		GUI.BeginGroup(rect);
		
		rectC.x = 0;
		rectC.height = rect.height;
		rectC.y = 0;
		rectC.width = 100;
		// currentValue 0.456 shows as "(46)".
		GUI.Label(rectC, caption + "(" + Mathf.RoundToInt(currentValue * 100) +")");
		
		rectC.x += rectC.width + 5;
		rectC.width = 30;

		rectC.width = 140;
		GUI.Label(rectC, string.Empty, "TrickFrame");		
		// The bar fills up to 130 of the 140-pixel frame and is inset 5 pixels; at 0.5 it is 65
		// pixels wide.
		rectC.width = 130*currentValue;
		rectC.x += 5;
		GUI.Label(rectC, string.Empty, "TrickProgress");		
		
		GUI.EndGroup();

		return currentValue;
	}
	
	private Vector3 rotationAxis = Vector3.forward;
	
	/// <summary>
	/// Draws a caption and numPoints square pips laid out 30 pixels apart. Filled pips are labels;
	/// each unfilled pip is a button that sets the value up to that pip. It returns the possibly
	/// raised value, which the caller must store.
	/// </summary>
	public float RenderSkill( Rect rect, 
	                         string caption, 
	                         float currentValue, 
	                         float numPoints,
	                         float toSpend)
	{
		GUI.BeginGroup(rect);
		
		rectC.x = 0;
		rectC.height = rect.height;
		rectC.y = 0;
		rectC.width = 100;
		GUI.Label(rectC, caption);
		
		rectC.x  += rectC.width + 5;
		rectC.width = 30;
		
		GUIContent contentButton = new GUIContent();
		
		float pointWidth = 30;
		float cost = 0;
		bool taken = false;
		
		for ( int i = 0; i < numPoints; i++)
		{
			taken = false;
			
			contentButton.text = string.Empty;
			
			
			string c = string.Empty;
			// A pip is filled when the value covers it. With 5 points and value 0.4, 0.4*5 = 2
			// fills pips 0 and 1.
			if (currentValue * numPoints >= i + 1)
			{
				taken = true;
				
				contentButton.image = IconFactory.Instance.Icon_OK;
			}
			else
			{
				// Cost accumulates across unfilled pips: continuing the example, pips 2, 3 and 4
				// cost 50, 100 and 150, the price of filling every pip up to and including that
				// one.
				cost += pointCost;
				contentButton.image = null;
				contentButton.tooltip = "Cost " + cost;
			}
			
			rectC.width = rect.height;
			
			if (taken)
			{
				GUI.Label(rectC, string.Empty, "SkillTaken");				
			}
			else
			{
				
				// Because cost only grows, once a pip is unaffordable every later pip is too. With
				// toSpend 120, only pip 4 (150) is disabled.
				if (cost > toSpend)
				{
					GUI.enabled = false;					
				}
				
				// Clicking pip 3 in the example sets the value to 4/5 = 0.8 and adds 100 to
				// SpentExperience.
				if (GUI.Button(rectC, contentButton, "Skill"))
				{
					LevelUp = false;
					currentValue = (i + 1) / numPoints;
					SpentExperience += cost;
				}
			}
			
			rectC.x += pointWidth;
		}
		// Restores GUI.enabled so later GUI calls outside this group are not left disabled.
		GUI.enabled = true;
		GUI.EndGroup();
		
		return currentValue;
	}
	
	public void RenderTrickStats()
	{		
		foreach (TrickStats entry in TrickStats.Values)
		{
			
		}
		
	}
}
