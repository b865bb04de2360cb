/*
 * Models the six power-ups. PowerUp holds the saved level and the state for one game: active, used
 * and time left. Each subclass supplies its id, which picks its name and cost entries, and tables
 * of duration and effect indexed by level 0 to 5. setBeforeGameStart clears the game state, and
 * start arms a power. decreaseTimeBy counts it down and reports when it has run out, and stop
 * clears active, which decreaseTimeBy leaves set.
 */
using System;

/// <summary>
/// A power-up with a saved level (0 locked .. getMaxLevel()) and its state in the current game.
/// The price from level L to L+1 of power id is Costs.cost[id + Globals.MAX_POWERS * L].
/// </summary>
public abstract class PowerUp
{
	/// <summary>
	/// Both are indexed by getId(), so each id must be 0 to 5 and sit at its power's position.
	/// </summary>
	private static string[] sids = new string[] { "BONUS", "FREE_THROW", "PRECISION", "EXTRA", "BULLET_TIME", "RAMPAGE" };
	private static string[] names = new string[] { "Bonus Score", "Free Throw", "Precision", "Extra Time", "Bullet Time", "Rampage" };

	protected int level;
	private bool enabled;
	private bool active;
	private bool used;
	private float time;

	public abstract int getId();

	// Seconds the power lasts at that level, counted down in scaled time.
	public abstract float getDuration(int level);

	public virtual string getSId() { return sids[getId()]; }
	public virtual string getName() { return names[getId()]; }
	public virtual int getLevel() { return level; }
	public virtual int getMaxLevel() { return 5; }

	public virtual void init(int level, bool enabled)
	{
		// The level is taken as given, while the subclass tables hold entries for levels 0 to 5
		// only.
		this.level = level;
		this.enabled = enabled;
	}

	public virtual void unlock() { if (level == 0) level = 1; }
	public virtual void levelUp() { if (level < getMaxLevel()) level++; }
	public virtual void levelDown() { if (level > 0) level--; }

	public static int getTotalCostLevel(int id, int level)
	{
		int total = 0;
		// Adds the price of each step below level. Level 2 of id 1 gives cost[1] + cost[1 +
		// MAX_POWERS], and level 0 gives 0.
		for (int l = 0; l < level; l++) total += Costs.cost[id + Globals.MAX_POWERS * l];
		return total;
	}

	public virtual int getUnlockCost() { return Costs.cost[getId()]; }
	/// <summary>
	/// At getMaxLevel() there is no next step, so this returns 0.
	/// </summary>
	public virtual int getLevelUpCost() { return level < getMaxLevel() ? Costs.cost[getId() + Globals.MAX_POWERS * level] : 0; }
	/// <summary>
	/// The price of the step that reached the current level, or 0 while locked.
	/// </summary>
	public virtual int getCurrentLevelCost() { return level > 0 ? Costs.cost[getId() + Globals.MAX_POWERS * (level - 1)] : 0; }

	public virtual void setEnabled(bool b) { enabled = b; }
	public virtual bool isEnabled() { return enabled; }
	public virtual bool getActive() { return active; }
	public virtual bool getUsed() { return used; }
	public virtual float getTime() { return time; }
	public virtual void setCT(float t) { time = t; }

	public virtual void setBeforeGameStart()
	{
		active = false;
		used = false;
		time = 0;
	}

	// extend: add this level's duration to the time left instead of restarting it.
	public virtual void start(bool extend)
	{
		// At a 10 s level with 4 s left, extending an active power gives 14 s. Otherwise, or when
		// the power is not active, it restarts at 10 s. used stays true until setBeforeGameStart.
		time = (extend && active ? time : 0) + getDuration(level);
		active = true;
		used = true;
	}

	public virtual void stop() { active = false; }

	public virtual bool decreaseTimeBy(float dt)
	{
		// Returns true once time reaches or passes zero. Time may go negative, and active is left
		// for stop to clear.
		time -= dt;
		return time <= 0;
	}
}

public class PowerUpBonusScore : PowerUp
{
	public override int getId() { return Globals.BONUS; }
	public override float getDuration(int level) { return 10; }
	public virtual int getScoreBaseIn() { return getScoreBaseIn(level); }
	/// <summary>
	/// 3 to the power of the level: 1, 3, 9, 27, 81, 243. getScoreBaseOut multiplies by 4 before
	/// dividing by 3, so levels 1 to 5 divide exactly and level 0 gives 1.
	/// </summary>
	public virtual int getScoreBaseIn(int level) { return (int)Math.Pow(3, level); }
	public virtual int getScoreBaseOut() { return getScoreBaseOut(level); }
	// A third more than the 2-point value: 4, 12, 36, 108, 324.
	public virtual int getScoreBaseOut(int level) { return getScoreBaseIn(level) * 4 / 3; }
}

public class PowerUpFreeThrow : PowerUp
{
	private static float[] delta = new float[] { 0, 0, 20, 40, 60, 70 };

	public override int getId() { return Globals.FREE_THROW; }
	/// <summary>
	/// 10 s at level 1, rising by 2 s per level to 18 s at level 5.
	/// </summary>
	public override float getDuration(int level) { return 8 + 2 * level; }
	public virtual int getDurationGUI(int level) { return (int)getDuration(level); }
	public virtual float getDeltaDistance() { return getDeltaDistance(level); }
	public virtual float getDeltaDistance(int level) { return delta[level]; }
}

public class PowerUpPrecision : PowerUp
{
	private static int[] aim = new int[] { 0, 25, 60, 95, 97, 99 };

	public override int getId() { return Globals.PRECISION; }
	public override float getDuration(int level) { return 10; }
	public virtual int getPercentAim(int level) { return aim[level]; }
	/// <summary>
	/// Shrinks the spread m by the aim percent. At level 2 (60), m = 5 becomes 5 × 40 / 100 = 2,
	/// and level 0 leaves m as is.
	/// </summary>
	public virtual float getPrecision(float m) { return m * (100 - getPercentAim(level)) / 100f; }
	public virtual float getPrecision2(float m) { return getPrecision(m); }
	public virtual float getPrecisionForce(float m) { return getPrecision(m); }
}

public class PowerUpExtraTime : PowerUp
{
	private static float[] extra = new float[] { 0, 8, 12, 15, 18, 20 };

	public override int getId() { return Globals.EXTRA; }
	// The seconds are added once when drawn; the icon stays this long.
	public override float getDuration(int level) { return 3; }
	public virtual float getExtraTime() { return getExtraTime(level); }
	public virtual float getExtraTime(int level) { return extra[level]; }
}

public class PowerUpBulletTime : PowerUp
{
	private static float[] scale = new float[] { 1, 0.7f, 0.5f, 0.2f, 0.15f, 0.1f };
	private static float[] realtime = new float[] { 0, 5, 10, 30, 40, 50 };

	public override int getId() { return Globals.BULLET_TIME; }
	/// <summary>
	/// Scaled seconds standing for realtime[level] real ones while time runs at scale[level]. Level
	/// 3 gives 30 × 0.2 = 6, which last 30 real seconds at that speed.
	/// </summary>
	public override float getDuration(int level) { return getRealtimeDuration(level) * scale[level]; }
	/// <summary>
	/// The factor itself, 0.2 at level 3, where the int overload gives (1 − 0.2) × 100 = 80.
	/// </summary>
	public virtual float getBulletTimeScale() { return scale[level]; }
	// How much slower time runs at that level, in percent.
	public virtual int getBulletTimeScale(int level) { return (int)Math.Round((1 - scale[level]) * 100); }
	public virtual float getRealtimeDuration(int level) { return realtime[level]; }
}

public class PowerUpRampage : PowerUp
{
	private static float[] duration = new float[] { 0, 2, 4, 8, 10, 12 };

	public override int getId() { return Globals.RAMPAGE; }
	public override float getDuration(int level) { return duration[level]; }
}
