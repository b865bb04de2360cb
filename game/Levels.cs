/*
 * Holds the level table and the state of the level in play as static fields.
 * calculateNextStarPoints reads current_level and current_level_stars and writes the score needed
 * for the next star into current_level_next_star, so set both of those before calling it.
 */
using UnityEngine;

public class Levels {

	public static int 	remaining_balls;
	public static int 	current_level 				= 1;
	public static int 	current_level_stars 		= 0;
	public static int 	current_level_next_star 	= 0;
	public static bool 	first_success 				= false;

	/// <summary>
	/// Sixty entries at indices 0 to 59. Each is built as points, time, balls, random_positions,
	/// minimum radius, maximum radius and fixed positions. Every entry uses random positions with
	/// no fixed list. The minimum radius is 90, except 150 in the entry commented 4. The maximum
	/// radius runs from 140 to 210 over the first five entries and is 290 after that.
	/// </summary>
	public static LevelData[] levels = new LevelData[] { 
		new LevelData (10,60,20,true,90, 140, null), //1
		new LevelData (15,60,25,true,90, 160, null), //2
		new LevelData (15,45,20,true,90, 180, null), //3
		new LevelData (20,45,20,true,150, 210, null), //4
		new LevelData (20,60,-1,true,90, 190, null), //5
		
		new LevelData (20,40,40,true,90, 290, null), //6
		new LevelData (30,50,30,true,90, 290, null), //7
		new LevelData (30,60,-1,true,90, 290, null), //8
		new LevelData (30,30,-1,true,90, 290, null), //9
		new LevelData (40,50,20,true,90, 290, null), //10
		new LevelData (40,30,20,true,90, 290, null), //11
		new LevelData (45,60,-1,true,90, 290, null), //12
		new LevelData (60,60,40,true,90, 290, null), //13
		new LevelData (45,30,-1,true,90, 290, null), //14
		new LevelData (50,40,-1,true,90, 290, null), //15
		new LevelData (100,90,-1,true,90, 290, null), //16
		new LevelData (120,90,-1,true,90, 290, null), //17
		new LevelData (100,50,-1,true,90, 290, null), //18
		new LevelData (150,60,-1,true,90, 290, null), //19
		new LevelData (10,15,-1,true,90, 290, null), //20
		new LevelData (200,60,-1,true,90, 290, null), //21
		new LevelData (200,40,-1,true,90, 290, null), //22
		new LevelData (250,40,-1,true,90, 290, null), //23
		new LevelData (250,30,-1,true,90, 290, null), //24
		new LevelData (220,40,-1,true,90, 290, null), //25
		new LevelData (100,20,-1,true,90, 290, null), //26
		new LevelData (300,40,-1,true,90, 290, null), //27
		new LevelData (500,60,-1,true,90, 290, null), //28
		new LevelData (300,30,-1,true,90, 290, null), //29
		new LevelData (400,30,-1,true,90, 290, null), //30
		new LevelData (400,20,-1,true,90, 290, null), //31
		new LevelData (10,10,-1,true,90, 290, null), //32
		new LevelData (100,15,-1,true,90, 290, null), //33
		new LevelData (500,40,-1,true,90, 290, null), //34
		new LevelData (250,20,-1,true,90, 290, null), //35
		new LevelData (500,40,-1,true,90, 290, null), //36
		new LevelData (500,30,-1,true,90, 290, null), //37
		new LevelData (600,60,-1,true,90, 290, null), //38
		new LevelData (600,30,-1,true,90, 290, null), //39
		new LevelData (700,50,-1,true,90, 290, null), //40
		new LevelData (750,70,-1,true,90, 290, null), //41
		new LevelData (600,60,-1,true,90, 290, null), //42
		new LevelData (900,70,-1,true,90, 290, null), //43
		new LevelData (900,60,-1,true,90, 290, null), //44
		new LevelData (1000,80,-1,true,90, 290, null), //45
		new LevelData (1000,60,-1,true,90, 290, null), //46
		new LevelData (2000,120,-1,true,90, 290, null), //47
		new LevelData (2000,90,-1,true,90, 290, null), //48
		new LevelData (3000,120,-1,true,90, 290, null), //49
		new LevelData (5000,90,-1,true,90, 290, null), //50
		new LevelData (5000,60,-1,true,90, 290, null), //51
		new LevelData (7000,50,-1,true,90, 290, null), //52
		new LevelData (6000,40,-1,true,90, 290, null), //53
		new LevelData (7500,60,-1,true,90, 290, null), //54
		new LevelData (9000,120,-1,true,90, 290, null), //55
		new LevelData (12000,90,-1,true,90, 290, null), //56
		new LevelData (10000,60,-1,true,90, 290, null), //57
		new LevelData (15000,90,-1,true,90, 290, null), //58
		new LevelData (1000,20,-1,true,90, 290, null), //59
		new LevelData (20000,50,-1,true,90, 290, null) //60
	}; 

	public class LevelData {
		public int 	points;
		public int 	time;
		public int 	balls;
		public bool random_positions;
		public int 	random_positions_max_radius;
		public int 	random_positions_min_radius;
		public Vector2[] fixed_positions;

		/// <summary>
		/// The fifth argument sets the minimum radius and the sixth the maximum, which is the
		/// reverse of the field order above.
		/// </summary>
		public LevelData(int p, int t, int b, bool rp, int rpnr, int rpxr, Vector2[] fp) {
			points = p;
			time = t;
			balls = b;
			random_positions = rp;
			random_positions_max_radius = rpxr;
			random_positions_min_radius = rpnr;
			fixed_positions = fp;
		}
	}

	public static void calculateNextStarPoints() {
		// Uses current_level directly as the array index, so the default of 1 reads the entry
		// commented 2. With integer division, points of 15 give 15, 22 and 29 for zero, one and
		// two stars, because 15/2 is 7. A current_level of 60 or more is out of range and throws.
		current_level_next_star=levels[current_level].points/2*current_level_stars+levels[current_level].points;
		// From three stars up, the target is fixed at twice the points, which is 30 in that
		// example, and it replaces the value just computed.
		if(current_level_stars>=3) {
			current_level_next_star = levels[current_level].points*2;
		}

	}
}
